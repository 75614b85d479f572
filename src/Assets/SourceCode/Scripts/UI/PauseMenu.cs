/*
 * Drives the pause overlay: Init fills in the title sprite, stage number and stage name and hooks
 * each button, Open plays an intro sequence, and a button click either closes the overlay back
 * into play or leaves for the stage scene. lockUI guards the flow; Open and the first click set
 * it, and only the end of the intro clears it, so clicks are ignored during transitions. Every
 * sequence uses SetUpdate(true), so it advances on unscaled time while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseMenu : MonoBehaviour {

	[Header("畫面")]
	public CanvasGroup cg;

	[Header("標題文字")]
	public Image title;

	[Header("關卡資訊")]
	public Text[] info = new Text[2];

	[Header("背景圖")]
	public Image[] bg = new Image[2];
	
	[Header("按鈕")]
	public Image[] buttons = new Image[3];

	[Header("UI鎖定")]
	public bool lockUI;
	private GamePlayUI ui;

	public void Init(GamePlayUI sender)
    {
		ui = sender;

		title.sprite = SickGod.GetWorldTitleSprite();
		title.SetNativeSize();

		info[0].text = string.Format("#{0}", SickGod.GetStageID());
		info[1].text = string.Format("「 {0} 」", SickGod.GetStageParam().stageName);

		foreach (Image i in buttons)
        {
			UGUIClickListener.Init(i.gameObject, ButtonClickEvent);
		}
	}

	/// <summary>
	/// Buttons are told apart by GameObject name, and btnBoring and btnContinue both close the
	/// overlay. The pressed tint stays until Open resets the button colours or the main-menu
	/// sequence turns the button white.
	/// </summary>
	private void ButtonClickEvent(UGUIClickListener ev)
    {
		if (lockUI)
			return;
		lockUI = true;

		Color pressed = new Color(0.35f, 0.35f, 0.35f);

		switch (ev.name)
        {
			case "btnBoring":
				buttons[0].color = pressed;
				Close();
				break;
			case "btnMainMenu":
				buttons[1].color = pressed;
				SwitchToMainMenu();
				break;
			case "btnContinue":
				buttons[2].color = pressed;
				Close();
				break;
		}
    }

    /// <summary>
    /// The backdrop darkens to 95% black while a white flash on bg[1] fades out over 0.2 s. From
    /// 0.3 s the title, stage info and buttons slide 100 units in from alternating sides and fade
    /// in over 0.5 s, so input unlocks at 0.8 s.
    /// </summary>
    public void Open()
    {
		lockUI = true;
		Sequence sequence = DOTween.Sequence().SetAutoKill(true).SetUpdate(true);

		sequence.OnPlay(() => 
        {
            cg.alpha = 1;
            cg.gameObject.SetActive(true);
        });

        TweenParams param = new TweenParams().SetEase(Ease.OutCirc);
		Color hide = new Color(1, 1, 1, 0);

        float start = 0;
        float dur = 0.5f;
        float offset = 100;

		bg[0].color = new Color(0, 0, 0, 0);
		sequence.Insert(start, bg[0].DOColor(new Color(0, 0, 0, 0.95f), 0.3f).SetEase(Ease.OutCirc));
		bg[1].transform.parent.gameObject.SetActive(false);
		bg[1].color = Color.white;
		sequence.Insert(start, bg[1].DOFade(0, 0.2f).SetEase(Ease.InCirc).OnPlay(() => bg[1].transform.parent.gameObject.SetActive(true)));

		start += 0.3f;

		RectTransform trans = title.rectTransform;
		// The title and first info line are reset to fixed positions so repeated opens don't
		// drift; the other elements start 100 units off their current x and end at x 0.
		trans.anchoredPosition = new Vector2(-230, 360);
		float x = trans.anchoredPosition.x;
		trans.anchoredPosition += Vector2.right * -offset;
		title.color = hide;
        sequence.Insert(start, trans.DOAnchorPosX(x, dur).SetAs(param));
        sequence.Insert(start, title.DOFade(1, dur).SetEase(Ease.Linear));

        trans = info[0].rectTransform;
        trans.anchoredPosition = new Vector2(30, 300);
        x = trans.anchoredPosition.x;
        trans.anchoredPosition += Vector2.right * offset;
		info[0].color = hide;
        sequence.Insert(start, trans.DOAnchorPosX(x, dur).SetAs(param));
        sequence.Insert(start, info[0].DOFade(1, dur).SetEase(Ease.Linear));

        trans = info[1].rectTransform;
		info[1].color = hide;
		trans.anchoredPosition += Vector2.right * -offset;
		sequence.Insert(start, trans.DOAnchorPosX(0, dur).SetAs(param));
		sequence.Insert(start, info[1].DOFade(1, dur).SetEase(Ease.Linear));

		trans = buttons[0].rectTransform;
		buttons[0].color = hide;
		trans.anchoredPosition += Vector2.right * offset;
		sequence.Insert(start, trans.DOAnchorPosX(0, dur).SetAs(param));
		sequence.Insert(start, buttons[0].DOFade(1, dur).SetEase(Ease.Linear));

		trans = buttons[1].rectTransform;
		buttons[1].color = hide;
		trans.anchoredPosition += Vector2.right * -offset;
		sequence.Insert(start, trans.DOAnchorPosX(0, dur).SetAs(param));
		sequence.Insert(start, buttons[1].DOFade(1, dur).SetEase(Ease.Linear));

		trans = buttons[2].rectTransform;
		buttons[2].color = hide;
		trans.anchoredPosition += Vector2.right * offset;
		sequence.Insert(start, trans.DOAnchorPosX(0, dur).SetAs(param));
		sequence.Insert(start, buttons[2].DOFade(1, dur).SetEase(Ease.Linear));

		sequence.OnComplete(() => 
        {
			lockUI = false;
		});
		sequence.Play();
	}

	/// <summary>
	/// Reverses the intro in 0.15 s by fading the whole group and sliding each element 100 units
	/// outward; only when that finishes do both layers hide and play resume. lockUI stays set until
	/// the next Open finishes.
	/// </summary>
	private void Close()
    {
		AudioPlayer.PlaySE(3);

        Sequence sequence = DOTween.Sequence().SetAutoKill(true).SetUpdate(true);

        TweenParams param = new TweenParams().SetEase(Ease.OutCirc);

        float start = 0;
        float dur = 0.15f;
        float offset = 100;

        sequence.Insert(start, cg.DOFade(0, dur).SetEase(Ease.OutSine));

        RectTransform trans = title.rectTransform;
        float x = trans.anchoredPosition.x - offset;
        sequence.Insert(start, trans.DOAnchorPosX(x, dur).SetAs(param));

        trans = info[0].rectTransform;
        x = trans.anchoredPosition.x + offset;
        sequence.Insert(start, trans.DOAnchorPosX(x, dur).SetAs(param));

        trans = info[1].rectTransform;
        sequence.Insert(start, trans.DOAnchorPosX(-offset, dur).SetAs(param));

        trans = buttons[0].rectTransform;
        sequence.Insert(start, trans.DOAnchorPosX(offset, dur).SetAs(param));

        trans = buttons[1].rectTransform;
        sequence.Insert(start, trans.DOAnchorPosX(-offset, dur).SetAs(param));

        trans = buttons[2].rectTransform;
        sequence.Insert(start, trans.DOAnchorPosX(offset, dur).SetAs(param));

        sequence.OnComplete(() =>
        {
            cg.gameObject.SetActive(false);
			bg[1].transform.parent.gameObject.SetActive(false);
			ui.ContinuePlay();
		});
		sequence.Play();
	}

	private void SwitchToMainMenu()
	{
		SickGod.KeepStageScreen();

        Sequence sequence = DOTween.Sequence().SetAutoKill(true).SetUpdate(true);
        // These zero-length colour tweens turn the pressed button back to white and lengthen the
        // sequence, so the scene switch waits 0.3 s, or 0.85 s when the unlock branch runs.
        sequence.Insert(0.1f, buttons[1].DOColor(Color.white, 0));
		sequence.Insert(0.3f, buttons[1].DOColor(Color.white, 0));
        if (Item_StoryMode.OnCollection(11))
		{
			Item_StoryMode.UnlockNewItem();
			sequence.Insert(0.85f, buttons[1].DOColor(Color.white, 0));
		}
		else
		{
			AudioPlayer.PlaySE(4);
		}

		sequence.OnComplete(() =>
		{
			ui.SwitchScene("Stage", 1f);
		});
		sequence.Play();
	}

}
