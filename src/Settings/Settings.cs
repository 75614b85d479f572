/*
 * Runs the settings screen's intro, button handling and exits. Start fades out the black overlay,
 * slides in the title, unfolds each basic button in turn and slides in the back button, then
 * CB_Init attaches listeners, enables scrolling and clears lockUI. Every basic-button press sets
 * lockUI. Link buttons open a page and unlock at once. Reset and sound dim the screen and spawn a
 * sub-page prefab, staying locked until that page calls UnlockScreen. Back fades to black, tells
 * MenuManager and destroys the screen.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
	public Canvas canvas;

	[Header("黑幕")]
	public Image fullPanel;
	[Header("背景")]
	public Image background;
	Tween tweenBG;
	[Header("標題")]
	public Image title;
	[Header("按鈕")]
	public GameObject[] btnBasic;
	public GameObject[] btnDonate;
	public GameObject btnStaff;
	public GameObject btnBack;
	public RectTransform donatePart;
	public RectTransform bottomPart;
	[Header("拖曳")]
	public ScrollRect scroller;
	[Header("子頁樣本")]
	public GameObject[] subpages;
	[Header("狐靈")]
	public RectTransform staffFox;

	[Header("操作鎖定")]
	public bool lockUI = true;

	// Use this for initialization
	public void Start()
	{
		canvas.worldCamera = Camera.main;

		scroller.enabled = false;

		// The background alpha pulses forever in a yoyo loop; the handle is kept so BackToMainMenu
		// can kill it.
		tweenBG = background.DOFade(0.35f, 1f).SetEase(Ease.InBounce).SetLoops(-1, LoopType.Yoyo);
		tweenBG.Play();

		Sequence seq = DOTween.Sequence();
		// dTime is a running start offset. The overlay fades from 0 to 0.2s and the title starts
		// at 0.2s. With three basic buttons they start at 0.5, 0.6 and 0.7s, and the back button
		// at 0.8s.
		float dTime = 0;

        //FadeIn
        seq.Insert(dTime, fullPanel.DOFade(0, 0.2f).SetEase(Ease.Linear));
        dTime += 0.2f;

        //Title
        RectTransform rtTitle = title.rectTransform;
		rtTitle.anchoredPosition = new Vector2(200, 405);
		title.color = new Color(1, 1, 1, 0);
		seq.Insert(dTime, rtTitle.DOAnchorPos(new Vector2(265, 405),0.3f)
			.SetEase(Ease.OutSine).OnPlay(()=> { PlayPopupSE(); }));
		seq.Insert(dTime, title.DOFade(1, 0.2f).SetEase(Ease.Linear));
		dTime += 0.3f;

		//Button
		foreach (GameObject o in btnBasic)
		{
			Transform t = o.transform;
			// Y scale zero collapses the button so the tween unfolds it vertically.
			t.localScale = new Vector3(1, 0, 1);
			seq.Insert(dTime, t.DOScaleY(1, 0.2f).SetEase(Ease.OutSine)
				.OnPlay(()=> { PlayPopupSE(); }));
			dTime += 0.1f;
		}
        //BackButton
        RectTransform rtBack = btnBack.GetComponent<RectTransform>();
        // The back button's editor position is kept as the target, and it starts from a fixed
        // point off to the side.
        Vector2 backpos = rtBack.anchoredPosition;
        rtBack.anchoredPosition = new Vector2(105, -520);
        seq.Insert(dTime, rtBack.DOAnchorPos(backpos, 0.2f)
            .SetEase(Ease.OutSine).OnPlay(() => { PlayPopupSE(); }));
        seq.Play().OnComplete(() => {
            CB_Init();
        });
    }
    //首頁結束回傳，給Logo頁
    public void CB_Init()
    {
        foreach (GameObject o in btnBasic)
        {
            // All basic buttons, the staff link and the back button share one handler that
            // dispatches on the clicked object's name.
            UGUIClickListener.Init(o, ButtonClickEvent);
        }
        UGUIClickListener.Init(btnStaff, ButtonClickEvent);
        UGUIClickListener.Init(btnBack, ButtonClickEvent);
        foreach (GameObject o in btnDonate)
        {
            // Donate buttons use a separate handler that checks the lock but never sets it, since
            // opening a link needs no transition.
            UGUIClickListener.Init(o, DonateClickEvent);
        }

        fullPanel.gameObject.SetActive(false);
        scroller.enabled = true;
        lockUI = false;

        //FindStaffFox
        if (Item_StoryMode.OnCollection(10))
        {
            // The click board is placed under staffFox's parent at staffFox's position with a 200
            // by 200 size.
            Item_StoryClickBoard isc = gameObject.AddComponent<Item_StoryClickBoard>();
            isc.Init(1, staffFox.parent, 0, staffFox.anchoredPosition, new Vector2(200, 200));
        }
    }

    void ButtonClickEvent(UGUIClickListener ev)
    {
        if (lockUI) return;

        // The lock is set before dispatch. Link cases clear it at once, reset and sound stay
        // locked until UnlockScreen, and back stays locked because the screen is destroyed.
        lockUI = true;
		AudioPlayer.PlaySE(0);

		switch (ev.name)
		{
            case "btnReset":
                scroller.enabled = false;
                ShowResetPanel();
                break;
            case "btnSound":
                scroller.enabled = false;
                    ShowSoundPanel();
                break;
            case "btnStore":
                lockUI = false;
                ShowStorePage();
                break;
            case "btnFB":
                lockUI = false;
                ShowFBPage();
                break;
            case "btnLine":
                lockUI = false;
                ShowLinePage();
                break;
            case "staff link":
                lockUI = false;
                ShowStaffPage();
                break;
            case "btnBack":
                BackToMainMenu();
                break;
            // Names matching no case just release the lock again.
            default:
                lockUI = false;
                break;
        }
	}
	public void PlayPopupSE()
	{
		AudioPlayer.PlaySE(2);
	}
	public void PlayCancelSE()
	{
		AudioPlayer.PlaySE(0);
	}

	public void BackToMainMenu()
	{
        scroller.enabled = false;
        tweenBG.Kill();
        Sequence seq = DOTween.Sequence().SetAutoKill(true);

        //CloseButton
        Image img = btnBack.GetComponent<Image>();
        // The back button is darkened and held for 0.1s as press feedback before the overlay fade
        // begins at 0.2s.
        Color col = new Color(0.35f, 0.35f, 0.35f, 1);
        img.color = col;
        seq.Insert(0, img.DOColor(col, 0.1f).SetEase(Ease.OutExpo).OnComplete(() => {
            img.color = Color.white;
        }));
        //FadeOut
        fullPanel.gameObject.SetActive(true);
        seq.Insert(0.2f, fullPanel.DOFade(1, 0.2f).SetEase(Ease.Linear));

        seq.OnComplete(() =>
        {
            //Return to MainMenu
            MenuManager menu = FindObjectOfType(typeof(MenuManager)) as MenuManager;
            menu.LeaveSettingsScreen();
            DestroyImmediate(gameObject);
        });
        seq.Play();
	}

	public void ResetGame()
	{
        AudioPlayer.Stop();
        AudioPlayer.PlaySE(5);
        SickGod.ResetGame();
        fullPanel.gameObject.SetActive(true);
		fullPanel.DOFade(1, 2).SetAutoKill(true).OnComplete(() => {
            // Killing every tween before the scene switch stops the looping background and any
            // others still running.
            DOTween.KillAll();
            SceneSystem.SwitchScene("Logo");
        }).Play();
	}

    public void ShowResetPanel()
    {
        Sequence seq = DOTween.Sequence().SetAutoKill(true);

        //DimButton
        Image img = btnBasic[0].GetComponent<Image>();
        Color col = new Color(0.35f, 0.35f, 0.35f, 1);
        img.color = col;
        seq.Insert(0, img.DOColor(col, 0.1f).SetEase(Ease.OutExpo).OnComplete(() => {
            img.color = Color.white;
        }));
        //FadeOut
        fullPanel.gameObject.SetActive(true);
        // The overlay only reaches 0.85 alpha, dimming the screen behind the sub-page rather than
        // blacking it out.
        seq.Insert(0.2f, fullPanel.DOFade(0.85f, 0.2f).SetEase(Ease.Linear));

        seq.OnComplete(() =>
        {
            InitSubPage(subpages[0]);
        });
        seq.Play();
    }
    public void ShowSoundPanel()
    {
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        //DimButton
        Image img = btnBasic[1].GetComponent<Image>();
        Color col = new Color(0.35f, 0.35f, 0.35f, 1);
        img.color = col;
        seq.Insert(0, img.DOColor(col, 0.1f).SetEase(Ease.OutExpo).OnComplete(() => {
            img.color = Color.white;
        }));
        //FadeOut
        fullPanel.gameObject.SetActive(true);
        seq.Insert(0.2f, fullPanel.DOFade(0.85f, 0.2f).SetEase(Ease.Linear));

        seq.OnComplete(() => {
            InitSubPage(subpages[1]);
        });
        seq.Play();
        //FindSoundFox
        if (Item_StoryMode.OnCollection(20))
        {
            Item_StoryMode.UnlockNewItem();
        }
    }
    void InitSubPage(GameObject prefab)
    {
        // The instance is parented to the canvas, centered, given unit scale and moved last so it
        // draws above the dimming overlay.
        GameObject go = Instantiate(prefab);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(canvas.transform);
        rt.anchoredPosition = Vector2.zero;
        rt.localScale = Vector3.one;
        rt.SetAsLastSibling();
        go.SetActive(true);
    }
    public void UnlockScreen()
    {
        // This reverses the dim from the sub-page open. Scrolling and input come back only once
        // the fade ends, and unused assets are unloaded after the sub-page is gone.
        Tween tw = fullPanel.DOFade(0, 0.2f).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() =>
        {
            Resources.UnloadUnusedAssets();
            fullPanel.gameObject.SetActive(false);
            scroller.enabled = true;
            lockUI = false;
        });
        tw.Play();
    }

    public void ShowStorePage()
    {
        AnalyticsSender.ShopStoreLinkEvent("Settings Page");
        Application.OpenURL(GameConst.urlShopStore);
    }
    public void ShowFBPage()
    {
        AnalyticsSender.SickFanPageLinkEvent();
        Application.OpenURL("https://www.facebook.com/studiopage/?fref=ts");
    }
    public void ShowLinePage()
    {
        AnalyticsSender.LineStickersLinkEvent();
        Application.OpenURL(GameConst.urlLineStickers);
    }
    public void ShowStaffPage()
    {
        Application.OpenURL(GameConst.urlStaff);
    }
    void DonateClickEvent(UGUIClickListener ev)
    {
        if (lockUI) return;
        AudioPlayer.PlaySE(0);
        // The number after "SuperDonate" is 1-based. For example, "SuperDonate3" becomes 3, then
        // index 2 into urlDonate. A name with other text makes Convert.ToInt32 throw a
        // FormatException.
        int id = System.Convert.ToInt32(ev.name.Replace("SuperDonate", string.Empty)) - 1;
        if (id == 0) AnalyticsSender.CreSpiritLinkEvent("Settings");
        Application.OpenURL(GameConst.urlDonate[id]);
    }
}
