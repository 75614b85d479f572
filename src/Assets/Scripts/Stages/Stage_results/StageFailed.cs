/*
 * Plays the stage-failed screen. Launch fills in the believer sprite, the title (titleID clamped
 * to 0 or 1) and the feedback text. It also hooks GAF frame triggers for sound effects and for
 * unlocking input at the clip's last frame, then starts a DOTween sequence that brings in the
 * believer, the title and the speech balloon. While lockUI is true, button clicks do nothing. The
 * first click after the unlock locks input again, fades to black, then reloads the scene for
 * buttons[0] or switches to "Stage".
 */
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using DG.Tweening;
using GAFInternal.Core;

public class StageFailed : MonoBehaviour
{
	[Header("傳教失敗的SWF片段")] public GAFMovieClip bg;
	[Header("UGUI畫面")] public Canvas canvas;
	[Header("信徒")] public Image believer;
	[Header("傳教失敗的標題圖像")] public Image title;
	[Header("失敗原因圖像")] public Sprite[] titleSprites;
	[Header("信徒對話框")] public Image balloon;
	[Header("信徒對話文本")] public Text feedback;
	[Header("黑幕")] public Image fullPanel;
	[Header("按鈕")] public GameObject[] buttons;
	[Header("音效")] public AudioClip[] sfx;
  /// <summary>
  /// Starts true, so clicks are ignored until the bg clip reaches its last frame.
  /// </summary>
  [Header("UI操作鎖定")] public bool lockUI = true;

	public void Launch(Sprite sprBeliever, int titleID, string strFeedback)
	{
		canvas.worldCamera = Camera.main;
		believer.sprite = sprBeliever;
		believer.SetNativeSize();
		SickGod.SetImagePivotOffset(believer);
		int tid = Mathf.Clamp(titleID, 0, 1);
		title.sprite = titleSprites[tid];
		title.SetNativeSize();
		feedback.text = strFeedback;
		bg.addTrigger(PlayFailSFX, 40);
		bg.addTrigger(PlayPopupSFX, 97);
		bg.addTrigger(PlayPopupSFX, 110);
		// Unlock also removes every trigger added here.
		bg.addTrigger(Unlock, bg.getFramesCount());
		bg.gameObject.SetActive(true);
		ShowFX();
    UGUIClickListener.Init(buttons[0], ButtonClickEvent);
    UGUIClickListener.Init(buttons[1], ButtonClickEvent);
  }

  private void Unlock(GAFBaseClip obj)
  {
    bg.removeAllTriggers();
    lockUI = false;
  }

	private void ShowFX()
	{
		Sequence seq = DOTween.Sequence();
		seq.SetAutoKill();
		float delay = 0.5f;

		RectTransform rect1 = believer.rectTransform;
		float x1 = rect1.anchoredPosition.x;
		seq.Insert(delay, rect1.DOAnchorPosX(x1 - 20, 1.5f).From().SetEase(Ease.Linear).OnPlay(() => { rect1.gameObject.SetActive(true); }));
		seq.Insert(delay, believer.DOFade(0f, 0.3f).From().SetEase(Ease.OutSine));

		// The title enters at 2.5 s, after the believer's 1.5 s slide that began at 0.5 s. It then
		// squashes and stretches in 0.1 s steps and settles at scale 1 by 3.1 s.
		delay += 2f;

		RectTransform rect2 = title.rectTransform;
		seq.Insert(delay, rect2.DOAnchorPosX(-150, 0.3f).From().SetEase(Ease.OutCubic).OnPlay(() => { PlayPopupSFX(null); rect2.gameObject.SetActive(true); }));
		seq.Insert(delay + 0.2f, rect2.DOScaleX(0.85f, 0.1f).SetEase(Ease.OutCubic));
		seq.Insert(delay + 0.3f, rect2.DOScaleX(1.1f, 0.1f).SetEase(Ease.OutCubic));
		seq.Insert(delay + 0.4f, rect2.DOScaleX(0.9f, 0.1f).SetEase(Ease.OutCubic));
		seq.Insert(delay + 0.5f, rect2.DOScaleX(1f, 0.1f).SetEase(Ease.OutCubic));

		delay += 0.3f;

		// A temporary CanvasGroup fades the balloon's whole object, children included, and is
		// removed once the fade finishes.
		CanvasGroup cg = balloon.gameObject.AddComponent<CanvasGroup>();
		RectTransform rect3 = balloon.rectTransform;
		balloon.gameObject.SetActive(true);
		seq.Insert(delay, rect3.DOAnchorPosY(-80, 0.3f).From().SetEase(Ease.OutSine).OnPlay(() => { PlayPopupSFX(null); }));
		seq.Insert(delay, cg.DOFade(0, 0.3f).From().SetEase(Ease.Linear).OnComplete(() => { Destroy(cg); }));

		seq.Play();
	}

	private void ButtonClickEvent(UGUIClickListener ev)
	{
		if (lockUI == true)
		{
			return;
		}

		// Locking before the fade means a second click during the transition is ignored.
		lockUI = true;
		AudioPlayer.PlaySE(sfx[2]);
		LoadScene(ev.name);
	}

	private void LoadScene(string buttonName)
	{
		Sequence seq = DOTween.Sequence();
		seq.SetAutoKill();
		fullPanel.gameObject.SetActive(true);
		seq.Append(fullPanel.DOFade(1f, 0.3f).SetEase(Ease.OutSine));
		seq.Play().OnComplete(() => {

			// Kills every tween, not only this sequence, before the scene changes.
			DOTween.KillAll(false);

			if (buttonName == buttons[0].name)
			{
				SceneSystem.ReloadCurrentScene();
			}
			else
			{
				SceneSystem.SwitchScene("Stage");
			}

		});
	}

	private void PlayFailSFX(GAFBaseClip obj)
	{
		AudioPlayer.PlaySE(sfx[0]);
	}

	private void PlayPopupSFX(GAFBaseClip obj)
	{
		AudioPlayer.PlaySE(sfx[1]);
	}
}
