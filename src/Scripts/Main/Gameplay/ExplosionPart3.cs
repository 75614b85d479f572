using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExplosionPart3 : MonoBehaviour
{
	[Header("對話文字")]
	public Text uiDialogue;

	[Header("對話文本")]
	public string[] dialogues;
	[Header("對話文本")]
	public GameObject tutu;
	public Image[] cat;
	public CanvasGroup focusLine;

	[Header("信徒圖像")]
	public Image believer;

	public void Launch(Sprite spr)
	{
		believer.sprite = spr;
		believer.SetNativeSize();

		// This replaces the inspector values, and indices 0 to 2 are read later, so the stage
		// needs at least three lines.
		dialogues = SickGod.GetStageParam().sickDialogue;
		ShowDialogue();
	}

	private void ShowDialogue()
	{
		var seq = DOTween.Sequence().SetAutoKill();
		float delay = 0;
		var rect = uiDialogue.rectTransform;
		var orgPos = rect.anchoredPosition;
		seq.Insert(delay, uiDialogue.DOFade(0, 0.5f).From().OnPlay(
			() => {
				uiDialogue.text = dialogues[0];
				rect.gameObject.SetActive(true);
			}
		));
		seq.Insert(delay, rect.DOAnchorPosY(orgPos.y - 20, 1).SetEase(Ease.OutSine).From());

		delay += 2.5f;
		// A zero-length fade acts as a timed trigger for EnlightenmentFX.
		seq.Insert(delay, uiDialogue.DOFade(1, 0).OnPlay(EnlightenmentFX));
		delay += 1;
		seq.Insert(delay, uiDialogue.DOFade(0, 1));

		delay += 4f;
		seq.Insert(delay, uiDialogue.DOFade(1, 0.5f).OnPlay(() => uiDialogue.text = dialogues[1]));
		delay += 2.5f;
		seq.Insert(delay, uiDialogue.DOFade(0, 1));

		delay += 1;
		var rectBC = believer.rectTransform;
		float orgX = rectBC.anchoredPosition.x;
		// Alpha is cleared up front so the believer stays invisible until its own fade at 11
		// seconds.
		believer.color = new Color(1, 1, 1, 0);
		seq.Insert(delay, rectBC.DOAnchorPosX(orgX - 50, 0.3f).SetEase(Ease.OutSine).From().OnPlay(() => rectBC.gameObject.SetActive(true)));
		seq.Insert(delay, believer.DOFade(1, 0.3f));
		delay += 0.3f;
		// The believer drifts to the absolute x of 50, not to an offset from its start.
		seq.Insert(delay, rectBC.DOAnchorPosX(50, 3.5f).SetEase(Ease.Linear));
		seq.Insert(delay, rect.DOAnchorPosX(orgPos.x - 20, 3.5f).SetEase(Ease.OutSine).From().OnPlay(() => 
			{
				AudioPlayer.PlaySE(2);
				rect.anchoredPosition += Vector2.up * 200;

				uiDialogue.text = dialogues[2];
			}
		));
		seq.Insert(delay, uiDialogue.DOFade(1, 0.5f));

		delay += 3.5f;
		seq.Insert(delay, believer.DOFade(0, 1));
		seq.Insert(delay, uiDialogue.DOFade(0, 1));

		seq.Play().OnComplete(NextStep);
	}

	void EnlightenmentFX()
	{
		// Every stage except Story2 stage 8 takes the tutu path.
		if(!(SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 8)) {
			tutu.transform.Find("Body Part").GetComponent<AutoDeactive>().Init(FocusLineFX);
			tutu.SetActive(true);
			return;
		}
		var seq = DOTween.Sequence().SetAutoKill();
		float delay = 0;
		cat[0].gameObject.SetActive(false);
		cat[1].gameObject.SetActive(false);
		cat[2].gameObject.SetActive(false);

		var rect = cat[0].rectTransform;
		var orgX = rect.anchoredPosition.x;
		// The first cat moves from the third cat's position to its own while fading in.
		seq.Insert(delay, rect.DOAnchorPos(cat[2].rectTransform.anchoredPosition, 0.5f).SetEase(Ease.OutSine).From());
		seq.Insert(delay, cat[0].DOFade(0, 0.5f).From().OnPlay(() => rect.gameObject.SetActive(true)));
		delay += 0.5f;
		seq.Insert(delay, rect.DOAnchorPosX(orgX - 20, 4.0f));
		seq.Insert(delay + 0.2f, cat[1].DOFade(0, 3).SetEase(Ease.OutSine).OnPlay(() => cat[1].gameObject.SetActive(true)));
		seq.Insert(delay + 0.7f, cat[2].DOFade(0, 3).SetEase(Ease.OutSine).OnPlay(() => cat[2].gameObject.SetActive(true)));
		delay += 4;
		seq.Insert(delay, rect.DOAnchorPosX(orgX + 200, 0.5f).SetEase(Ease.OutSine));
		seq.Insert(delay, cat[0].DOFade(0, 0.5f));

		// The parent is enabled so the cat images can appear.
		rect.parent.gameObject.SetActive(true);
		seq.Play();

		// Invoke looks the method up by its name string, so renaming FocusLineFX would silently
		// stop this call.
		Invoke("FocusLineFX", 4.3f);
	}

	void FocusLineFX()
	{
		var seq = DOTween.Sequence().SetAutoKill();
		focusLine.alpha = 1;
		focusLine.transform.localScale = Vector3.one;
		focusLine.gameObject.SetActive(true);
		// Over 0.5 seconds the lines grow from scale 1 to 2 while alpha falls from 1 to 0.
		seq.Insert(0, focusLine.transform.DOScale(2, 0.5f).SetEase(Ease.OutSine));
		seq.Insert(0, focusLine.DOFade(0, 0.5f).SetEase(Ease.Linear));
		seq.Play();
	}

	void NextStep()
	{
		// This expects an ExplosionManager in the scene; if there is none, m is null and the next
		// call throws.
		ExplosionManager m = FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager;
		m.ShowLightningFX(gameObject);
	}

}
