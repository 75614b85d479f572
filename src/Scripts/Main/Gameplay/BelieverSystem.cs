/*
 * Drives the believer portrait UI. It swaps the portrait among three sprite states, restarts two
 * scale tweens together with one of two mood-mark sequences, fades the portrait back, shows a
 * flash and runs a countdown ring. Init must run first, because it stores the sprite array that
 * SetBelieverState and ShowMarkFX index into. The mood sequences are built once, on the first
 * ShowMarkFX call, and are then replayed with Restart.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelieverSystem:MonoBehaviour
{
	[Header("[信徒]")]
	public Image believer;
	public Sprite[] believerStates;

	[Header("情緒反應")]
	public Image uiSurprised;
	public Image uiConfused;
	Sequence[] seqMoods;

	[Header("閃光")]
	public GameObject flash;

	[Header("時間條提示")]
	public Image timeCircle;

	public DOTweenAnimation[] animScale = new DOTweenAnimation[2];

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init(Sprite[] sprBeliever)
	{
		believerStates = sprBeliever;
		SetBelieverState(0);

		var sizeBC = believer.rectTransform.sizeDelta;
		var rect = flash.GetComponent<RectTransform>();
		// The flash is placed from the size the portrait has after SetNativeSize on sprite 0. For
		// example, a 300x400 sprite puts the flash at (75, 335).
		rect.anchoredPosition = new Vector2(sizeBC.x * 0.5f - 75, sizeBC.y - 65);
	}

	/// <summary>
	/// 讓信徒呈現特定狀態
	/// 0:普通狀態
	/// 1:神經質狀態
	/// 2.下一位狀態
	/// </summary>
	public void SetBelieverState(int id)
	{
		// The id has no bounds check, so it must be a valid index into the array passed to Init.
		believer.sprite = believerStates[id];
		// This resizes the rect to the new sprite, so later reads of sizeDelta follow the current
		// state.
		believer.SetNativeSize();
	}

	/// <summary>
	/// 做動畫
	/// false:放大增量動畫
	/// true:強烈縮放動畫
	/// </summary>
	/// <param name="sickOption">If set to <c>true</c> sick option.</param>
	public void PlayScaleFX(bool sickOption)
	{
		// True pairs state 1 with the surprised mark (0); false pairs state 2 with the confused
		// mark (1).
		SetBelieverState(sickOption ? 1 : 2);
		ShowMarkFX(sickOption ? 0 : 1);
		animScale[0].DORestart();
		animScale[1].DORestart();
	}


	public void ReadyExplosion()
	{
		// This fades alpha to 1 over 2 seconds, and the sprite returns to state 0 only once the
		// fade completes.
		believer.DOFade(1, 2).SetAutoKill().OnComplete(
			()=>SetBelieverState(0)
		).Play();
	}

	public void ShowOptionFX()
	{
		SetBelieverState(0);
		flash.SetActive(true);
	}

	/// <summary>
	/// 信徒情緒標記
	/// 0：震驚（神經質肯定）
	/// 1：困惑（非神經質肯定）
	/// </summary>
	void ShowMarkFX(int moodID)
	{
		// Mark positions come from the texture sizes of sprites 1 and 2 at the first call, so a
		// later Init with other sprites keeps the old positions.
		if(seqMoods == null) {
			Vector2 sizeSur = new Vector2(believerStates[1].textureRect.width, believerStates[1].textureRect.height);
			uiSurprised.rectTransform.anchoredPosition = new Vector2(sizeSur.x * 0.5f + 20, sizeSur.y + 30);
			uiSurprised.rectTransform.localScale = Vector3.one * 1f;
			uiSurprised.color = new Color(1, 1, 1, 0);

			Vector2 sizeCon = new Vector2(believerStates[2].textureRect.width, believerStates[2].textureRect.height);
			uiConfused.rectTransform.anchoredPosition = new Vector2(-sizeCon.x * 0.5f - 10, sizeCon.y + 50);
			uiConfused.rectTransform.localScale = Vector3.one * 0.7f;
			uiConfused.color = Color.white;

			seqMoods = new Sequence[] {
				DOTween.Sequence(),
				DOTween.Sequence()
			};
			var tweenParams = new TweenParams().SetEase(Ease.Linear).SetLoops(5, LoopType.Yoyo);
			seqMoods[0].Append(uiSurprised.DOFade(1, 0.07f).SetAs(tweenParams)).OnPlay(
				() => {
					uiSurprised.gameObject.SetActive(true);
				}
			).OnComplete(
				() => {
					uiSurprised.gameObject.SetActive(false);
				}
			);
			// The confused mark grows from 0.7 to full scale in a looping yoyo, waits 0.2 seconds
			// and then fades out over 0.35 seconds.
			seqMoods[1].Append(uiConfused.transform.DOScale(1, 0.08f).SetAs(tweenParams)).Append(
				uiConfused.DOFade(0, 0.35f).SetDelay(0.2f)
			).OnPlay(
				() => {
					uiConfused.gameObject.SetActive(true);
				}
			).OnComplete(
				() => {
					uiConfused.gameObject.SetActive(false);
				}
			);
		}
		// An out-of-range mood restarts the nearest sequence; for example, 5 plays the confused
		// mark.
		int clamp = Mathf.Clamp(moodID, 0, seqMoods.Length - 1);
		seqMoods[clamp].Restart();
	}

	/// <summary>
	/// 觸發顯示引爆時間的時間條
	/// </summary>
	public void RunTimeCircle(float timer)
	{
		// This stops any fill or fade still running on the ring before a new state starts.
		DOTween.Kill(timeCircle);
		// A timer of -1 hides the ring at once, 0 fades it out, and any other value (including
		// other negatives) refills it from empty over that many seconds.
		if(timer == -1) {
			timeCircle.gameObject.SetActive(false);
		} else if(timer == 0) {
			timeCircle.DOFade(0, 0.3f).SetEase(Ease.OutSine).SetAutoKill().Play();
		} else {
			timeCircle.color = new Color(1, 0, 0, 0.5f);
			timeCircle.fillAmount = 0;
			timeCircle.gameObject.SetActive(true);
			timeCircle.DOFillAmount(1, timer).SetEase(Ease.Linear).SetAutoKill().Play();
		}
	}
}
