/*
 * Runs a one-shot lightning effect: a white panel flashes or fades in, a logo rises, and the
 * logo's completion starts a burst that calls the Init callback. The burst then animates focus
 * lines, a yellow circle and a logo fade, and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LightningFX : MonoBehaviour
{
	[Header("白幕")]
	public Image fullPanel;
	[Header("集中線")]
	public CanvasGroup focusLine;
	[Header("圓圈特效")]
	public SpriteRenderer circle;
	[Header("Logo")]
	public SpriteRenderer logo;

	/// <summary>
	/// Set by Init and invoked at the start of TransformFX, so Init must run first or the call
	/// throws.
	/// </summary>
	System.Action ev;

	public void Init(System.Action act)
	{
		ev = act;
	}

	void FlashFX(float timer)
	{
		AudioPlayer.PlaySE(7);
		// Stops any running panel fade so the flash restarts from full white.
		DOTween.Kill(fullPanel);
		fullPanel.color = Color.white;
		fullPanel.gameObject.SetActive(true);
		fullPanel.DOFade(0, timer).SetEase(Ease.OutSine).SetAutoKill().Play();
	}

	void ShowWhiteScreen()
	{
		DOTween.Kill(fullPanel);
		fullPanel.color = new Color(1, 1, 1, 0);
		fullPanel.gameObject.SetActive(true);
		fullPanel.DOFade(1, 0.3f).SetEase(Ease.OutSine).Play();
	}

	void ShowLogo()
	{
		AudioPlayer.PlaySE(8);

		var seq = DOTween.Sequence().SetAutoKill();
		var rect = logo.GetComponent<RectTransform>();
		logo.color = new Color(0, 0, 0, 0.75f);
		logo.gameObject.SetActive(true);
		rect.anchoredPosition = Vector2.zero;
		seq.Insert(0, rect.DOAnchorPosY(100, 1.1f).SetEase(Ease.OutSine));
		seq.Insert(0, logo.DOFade(0.3f, 1.1f));
		// The burst starts once both 1.1-second tweens finish.
		seq.OnComplete(TransformFX);
		seq.Play();
	}

	void TransformFX()
	{
		ev();
		DOTween.Kill(fullPanel);
		fullPanel.gameObject.SetActive(false);

		var seq = DOTween.Sequence().SetAutoKill();
		float timer = 0;
		focusLine.alpha = 1;
		focusLine.transform.localScale = Vector3.one;
		focusLine.gameObject.SetActive(true);
		seq.Insert(timer, focusLine.transform.DOScale(2, 0.5f).SetEase(Ease.OutSine));
		seq.Insert(timer, focusLine.DOFade(0, 0.5f).SetEase(Ease.Linear));

		circle.color = new Color(1, 1, 0, 1);
		circle.transform.localScale = Vector3.one * 50;
		circle.gameObject.SetActive(true);
		seq.Insert(timer, circle.transform.DOScale(200, 0.2f).SetEase(Ease.OutSine));
		seq.Insert(timer, circle.DOFade(0, 0.2f).SetEase(Ease.Linear));

		logo.color = new Color(1, 1, 0, 1);
		seq.Insert(timer, logo.DOFade(0, 0.3f).SetEase(Ease.Linear));
		seq.Play().OnComplete(
			() => {
				// The sequence lasts as long as its longest tween, the 0.5-second focus line.
				GameObject.DestroyImmediate(gameObject);
			}
		);
	}
		
	void OnEnable()
	{
		// The step that animates each piece reactivates it.
		focusLine.gameObject.SetActive(false);
		circle.gameObject.SetActive(false);
		logo.gameObject.SetActive(false);
	}
}
