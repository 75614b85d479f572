/*
 * Builds and animates a donation screen. Start first loads any saved donation texts, then lays out
 * image tiles and three text blocks in the scroll content, then chains the intro tweens into one
 * DOTween sequence. The FX methods share a running delay passed by ref, so each one's tweens start
 * after the previous method's. Clicks stay blocked by lockUI, and the scroll view stays disabled,
 * until that sequence completes and CB_Init attaches the two button listeners. A tile click opens
 * a link picked from the number in the tile's name. The back button fades to black before
 * switching scene; the other button opens a store page.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class DonateManager : MonoBehaviour
{
    //黑幕
    [Header("黑幕")]
    public Image fullPanel;

    [Header("頂部物件")] 
    public RectTransform title;
    public RectTransform tutu;
    public RectTransform balloon;
    
    [Header("拖曳")]
    public DonateScroller scroller; 

    [Header("聖獸級贊助")]
    public RectTransform donateSuper;
    public Sprite[] sprDonatSuper;

    [Header("海鯊級贊助")]
    public RectTransform donate1;
    public Text textDonat1;
    [TextArea]
    public string strDonat1;

    [Header("巨蜥級贊助")]
    public RectTransform donate2;
    public Text textDonat2;
    [TextArea]
    public string strDonat2;

    [Header("草馬級贊助")]
    public RectTransform donate3;
    public Text textDonat3;
    [TextArea]
    public string strDonat3;

    [Header("按鈕")]
    public GameObject[] buttons;

    //==============================================================================

    public bool lockUI = true;
    
    void Start()
    {
        AudioPlayer.PlayBGM();

        // Must run before layout, because SetDonateLayout measures the final strings' preferred
        // heights.
        DonateTextCheck();
        SetDonateLayout();

        Sequence sequence = DOTween.Sequence().SetAutoKill(true);
        float delay = 0;

        // Call order sets playback order: the top part ends at 1.1s (0.3+0.2+0.3+0.3), the
        // scroller at 1.6s, the button at 1.9s, and then CB_Init runs.
        TopPartFX(sequence, ref delay);
        ScrollerFX(sequence, ref delay);
        ButtonFX(sequence, ref delay);

        sequence.OnComplete(() => 
        {
            CB_Init();
        });
        sequence.Play();
    }

    //==============================================================================

    private void DonateTextCheck()
    {
        // Saved texts replace the inspector strings only when the stored version is above 0, and
        // each empty saved string keeps its inspector value.
        int version = PlayerPrefs.GetInt(GameConst.prefsDonateVer, 0);
        if(version > 0)
        {
            string txt_1 = PlayerPrefs.GetString(GameConst.prefsDonate1, string.Empty);
            if(txt_1 != string.Empty) strDonat1 = txt_1;

            string txt_2 = PlayerPrefs.GetString(GameConst.prefsDonate2, string.Empty);
            if (txt_2 != string.Empty) strDonat2 = txt_2;

            string txt_3 = PlayerPrefs.GetString(GameConst.prefsDonate3, string.Empty);
            if (txt_3 != string.Empty) strDonat3 = txt_3;
        }
    }

    private void SetDonateLayout()
    {
        // Tiles stack from the top with a 20-unit gap above each. With heights 300 and 200, the
        // first sits at y=-120, the second at y=-440, and totalHeight ends at 540.
        int count = 0;
        int totalHeight = 0;
        int offsetY = 100;
        foreach (Sprite s in sprDonatSuper)
        {
            // The name is numbered from 1, and DonateClickEvent parses that number back into a
            // link index.
            GameObject g = new GameObject("SuperDonate" + (++count).ToString(), typeof(Image));
            UGUIClickListener.Init(g, DonateClickEvent);
            Image I = g.GetComponent<Image>();
            I.sprite = s;
            I.SetNativeSize();
            RectTransform R = I.rectTransform;
            R.SetParent(donateSuper);
            R.localScale = Vector3.one;
            // Top-center anchors and a top pivot make a negative Y place the tile's top edge that
            // far below the container's top.
            R.anchorMax = new Vector2(0.5f, 1f);
            R.anchorMin = new Vector2(0.5f, 1f);
            R.pivot = new Vector2(0.5f, 1f);

            int picHeight = (int)s.rect.height;
            offsetY += 20;
            R.anchoredPosition = new Vector2(0, -offsetY);
            offsetY += picHeight;
            totalHeight += picHeight + 20;
        }
        sprDonatSuper = null;

        // Each text block moves down by the height accumulated so far. It then adds half its
        // preferred height, rounded up, plus 20. A preferredHeight of 301 adds ceil(150.5)+20 =
        // 171.
        donate1.anchoredPosition += Vector2.down * totalHeight;
        textDonat1.text = strDonat1;
        totalHeight += Mathf.CeilToInt(textDonat1.preferredHeight * 0.5f) + 20;

        donate2.anchoredPosition += Vector2.down * totalHeight;
        textDonat2.text = strDonat2;
        totalHeight += Mathf.CeilToInt(textDonat2.preferredHeight * 0.5f) + 20;

        donate3.anchoredPosition += Vector2.down * totalHeight;
        textDonat3.text = strDonat3;
        totalHeight += Mathf.CeilToInt(textDonat3.preferredHeight * 0.5f) + 20;

        RectTransform content = scroller.scroller.content;
        Vector2 sizeDelta = content.sizeDelta;
        // Adds 100 units of padding and grows the content's existing height by the total rather
        // than replacing it.
        totalHeight += 100;
        content.sizeDelta = new Vector2(sizeDelta.x, sizeDelta.y + totalHeight);

        ItemCollectionCheck();
    }

    private void ItemCollectionCheck()
    {
        Item_StoryMode.RegisterNewItemTipAction(UnLockNewItemTip);
        // Adds a clickable board over the third donation block only when this check returns true.
        if (Item_StoryMode.OnCollection(9))
        {
            Item_StoryClickBoard board = gameObject.AddComponent<Item_StoryClickBoard>();
            board.Init(1, donate3, 1, new Vector2(-80f, 0f), new Vector2(350f, 150f));
        }
    }

    private void UnLockNewItemTip(string[] tip)
    {
        AudioPlayer.PlaySE(2);
        // Shows the second element of the tip array.
        NewItemMsg.Launch(tip[1]);
    }

    //==============================================================================

    private void TopPartFX(Sequence seq, ref float delay)
    {
        // Timeline: the black panel fades out over 0–0.3s, the title rises 50 units and fades in
        // over 0.3–0.5s, tutu pops over 0.5–0.8s, and balloon pops over 0.8–1.1s.
        seq.Insert(delay, fullPanel.DOFade(0, 0.3f).SetEase(Ease.OutSine));
        delay += 0.3f;

        // The position is captured before the offset, so the tween returns the title to its
        // laid-out spot.
        Vector2 pos = title.anchoredPosition;
        title.anchoredPosition += Vector2.down * 50f;
        seq.Insert
        (
            delay,
            title.DOAnchorPos(pos, 0.2f).SetEase(Ease.OutSine).OnPlay(()=> { AudioPlayer.PlaySE(1); })
        );

        Image titleAlpha = title.GetComponent<Image>();
        titleAlpha.color = new Color(1, 1, 1, 0);
        seq.Insert
        (
            delay,
            titleAlpha.DOFade(1, 0.2f).SetEase(Ease.Linear)
        );
        delay += 0.2f;

        // Y scale is zeroed now because DOScaleY starts from the current value. The pop overshoots
        // to 1.2, then settles to 1 over 0.1s.
        tutu.localScale = new Vector3(1, 0, 1);
        seq.Insert
        (
            delay,
            tutu.DOScaleY(1.2f, 0.2f).SetEase(Ease.OutSine).OnPlay(()=> { AudioPlayer.PlaySE(1); })
        );
        seq.Insert
        (
            delay + 0.2f,
            tutu.DOScaleY(1, 0.1f).SetEase(Ease.InSine)
        );
        delay += 0.3f;

        balloon.localScale = new Vector3(1, 0, 1);
        seq.Insert
        (
            delay,
            balloon.DOScaleY(1.2f, 0.2f).SetEase(Ease.OutSine).OnPlay(() => { AudioPlayer.PlaySE(1); })
        );
        seq.Insert
        (
            delay + 0.2f,
            balloon.DOScaleY(1f, 0.1f).SetEase(Ease.InSine)
        );
        delay += 0.3f;
    }

    private void ScrollerFX(Sequence seq, ref float delay)
    {
        // Dragging is disabled so the user can't fight the slide-in; CB_Init turns it back on.
        scroller.scroller.enabled = false;
        RectTransform content = scroller.scroller.content;
        // The content starts 700 units below and rises to y=0 over 0.5s.
        content.anchoredPosition = Vector2.down * 700f;
        seq.Insert
        (
            delay,
            content.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutCubic).OnPlay(() => { AudioPlayer.PlaySE(1); })
        );
        delay += 0.5f;
    }

    private void ButtonFX(Sequence seq, ref float delay)
    {
        // Only buttons[1] gets the pop-in; buttons[0] is not scaled here.
        RectTransform rtShop = buttons[1].GetComponent<RectTransform>();
        rtShop.localScale = new Vector3(1, 0, 1);
        seq.Insert
        (
            delay,
            rtShop.DOScaleY(1.2f, 0.2f).SetEase(Ease.OutSine).OnPlay(() => { AudioPlayer.PlaySE(1); })
        );
        seq.Insert
        (
            delay + 0.2f,
            rtShop.DOScaleY(1f, 0.1f).SetEase(Ease.InSine)
        );
        delay += 0.3f;
    }

    //==============================================================================

    void CB_Init()
    {
        // The black panel is hidden so it no longer covers the screen, and the button listeners
        // are attached only now.
        fullPanel.gameObject.SetActive(false);
        scroller.scroller.enabled = true;

        lockUI = false;
        UGUIClickListener.Init(buttons[0], ButtonClickEvent);
        UGUIClickListener.Init(buttons[1], ButtonClickEvent);
    }

    private void DonateClickEvent(UGUIClickListener ev)
    {
        if(lockUI == true) return;

        AudioPlayer.PlaySE(0);
        // A name of "SuperDonate3" becomes index 2, which opens the third entry of urlDonate. Only
        // index 0 also sends an analytics event.
        int index = Convert.ToInt32(ev.name.Replace("SuperDonate", string.Empty)) - 1;
        if(index == 0)
            AnalyticsSender.CreSpiritLinkEvent("God Creator");

        Application.OpenURL(GameConst.urlDonate[index]);
    }

    private void ButtonClickEvent(UGUIClickListener ev)
    {
        if(lockUI == true) return;
        // The lock is set before handling, so repeated taps can't start a second action.
        // ShowShopStore releases it later, while BackToMainMenu leaves it set through the scene
        // switch.
        lockUI = true;
        AudioPlayer.PlaySE(0);

        if (ev.name == "btnBack") BackToMainMenu();
        else ShowShopStore();
    }

    private void ShowShopStore()
    {
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        Image img = buttons[1].GetComponent<Image>();
        Color c = new Color(0.35f, 0.35f, 0.35f, 1f);

        // The button is darkened at once, and the 0.1s tween's completion restores it to white as
        // press feedback.
        img.color = c;
        seq.Insert(
            0, 
            img.DOColor(c, 0.1f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                img.color = Color.white;
            })
        );

        // The lock is released and the page opened only after the press feedback finishes.
        seq.OnComplete(() =>
        {
            lockUI = false;
            AnalyticsSender.ShopStoreLinkEvent("God Creator");
            Application.OpenURL("http://www.studio-shop.example/store.html");
        });
        seq.Play();
    }

    private void BackToMainMenu()
    {
        // Stops scrolling so the view can't move while the screen fades out.
        scroller.scroller.enabled = false;
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        Image img = buttons[0].GetComponent<Image>();
        Color c = new Color(0.35f, 0.35f, 0.35f, 1f);

        img.color = c;
        seq.Insert
        (
            0,
            img.DOColor(c, 0.1f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                img.color = Color.white;
            })
        );

        // Resets the panel to transparent and reactivates it, since CB_Init hid it. It fades to
        // opaque from 0.2s to 0.5s.
        fullPanel.color = new Color(1, 1, 1, 0);
        fullPanel.gameObject.SetActive(true);
        seq.Insert
        (
            0.2f, 
            fullPanel.DOFade(1, 0.3f).SetEase(Ease.OutSine)
        );
        seq.OnComplete(() => 
        {
            // All tweens are killed before the scene switch, so none keep running on objects being
            // unloaded.
            DOTween.KillAll();
            SceneSystem.SwitchScene("Menu");
        });
        seq.Play();
    }
}
