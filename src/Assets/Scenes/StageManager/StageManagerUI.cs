/*
 * Runs the animated UI of a stage-selection scene with DOTween: the opening sequence for either
 * the world screen or the stage screen, world switching, the move into the stage screen, drag
 * start and drag end on the stage scroller, the trip back, the item viewer, and the logo
 * transition that loads the Story scene. Init must run first, because it stores the StageManager
 * and builds the looping arrow, profile-border and shadow sequences that later methods Restart or
 * Rewind. Most sequences end by calling back into the manager to set the world-screen state or
 * release its click lock. They also release the scroller's scroll lock, so input stays blocked
 * while an animation plays.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GAF.Core;
using GAF.Animation;
using GAF.Animation.Playback;
using GAF.Assets;
using GAF.SWC;

/// <summary>
/// Scene component that groups the serialized UI parts, the scroller and the reusable looping
/// sequences; the StageManager passed to Init supplies data and button handlers and receives the
/// lock and state updates.
/// </summary>
public class StageManagerUI : MonoBehaviour
{
    [Header("基本組件")]
    public StageManagerUI_Part.BasicPart basic;

    [Header("世界線")]
    public StageManagerUI_Part.WorldPart world;

    [Header("關卡基本")]
    public StageManagerUI_Part.Stage_Basic stage;

    [Header("關卡頭像")]
    public StageManagerUI_Part.Stage_Profile profile;

    [Header("關卡介紹")]
   
    public StageManagerUI_Part.Stage_Introduction intro;

    [Header("物品檢視")]
    public StageManagerUI_Part.Stage_ItemShow item;

    [Header("關卡拖曳")]
    public StageScroller scroller;

    [Header("有病信仰Logo")]
    public StageManagerUI_Part.StageLogo logo;

	/// <summary>
	/// SwitchWorld shows index 0 for an unlocked world and the entry at the world ID for a locked
	/// one, so the array needs at least as many entries as the highest locked world ID plus one.
	/// </summary>
	[Header("世界線視窗提示")]
	public string[] windowTip;

	// 箭頭處理
	internal Sequence arrowFX;

    // 角色外框動畫
    internal Sequence seqProfileBorderMoveFX;

    // 角色陰影動畫
    internal Sequence seqProfileShadowScaleFX;

    // 角色檢視組件動畫
    internal Sequence seqDragCompletedFX;

    // 本體
    private StageManager manager;

    //===================================

    // 初始化傳入必要資訊
    public void Init(StageManager m, bool onWorldScreen, int worldID, Sprite title, string subtitle, Sprite bg, Sprite win)
    {
        // This must be set before InitUIEvent, which binds the manager's handlers, and before any
        // sequence callback reads manager.
        manager = m;
        // Stops every tween left from a previous scene without completing it, so their callbacks
        // do not fire against the new layout.
        DOTween.KillAll(false);
        // The arrow loop is built before either branch below, because both branches Restart it.
        InitArrowFX();
        InitUIEvent();
        AudioPlayer.PlayBGM();

        // 標題字
        basic.title[0].sprite = title;
        // Resizes the title to the sprite's own pixel size, since world titles can differ in size.
        basic.title[0].SetNativeSize();

        // 子標題字
        basic.subTitle.text = subtitle;

        // 背景
        basic.bg[0].sprite = bg;

        // 世界線窗戶
        world.window[0].window.sprite = win;

        // 設定第一個外圈狀態
        world.circle[0].rectTransform.anchoredPosition = world.circle[worldID + 1].rectTransform.anchoredPosition;


        // Opening sequence: the full-screen cover fades out from 0.5 s to 0.8 s. The world-screen
        // branch adds its steps to this same sequence and plays it.
        Sequence seq = DOTween.Sequence().SetAutoKill();
        float delayFadeIn = 0.5f;
        seq.Insert(delayFadeIn, basic.fullPanel.DOFade(0, 0.3f).SetEase(Ease.Linear));

        // Endless loop of three 1 s legs: offset (-5,10), then (-10,-5), then back to the start.
        // Because each cycle ends where it began, the loop has no visible jump.
        Sequence seqProfileBorderMove = DOTween.Sequence().SetLoops(-1);
        RectTransform borderRect = profile.border;
        // The origin is captured now, so the wobble is relative to the border's position at Init
        // time.
        Vector2 borderOrigin = borderRect.anchoredPosition;
        seqProfileBorderMove.Append(borderRect.DOAnchorPos(borderOrigin + new Vector2(-5, 10), 1).SetEase(Ease.Linear));
        seqProfileBorderMove.Append(borderRect.DOAnchorPos(borderOrigin + new Vector2(-10, -5), 1).SetEase(Ease.Linear));
        seqProfileBorderMove.Append(borderRect.DOAnchorPos(borderOrigin, 1).SetEase(Ease.Linear));
        seqProfileBorderMoveFX = seqProfileBorderMove;

        // 人物陰影特效
        Sequence seqProfileShadowScale = DOTween.Sequence().SetLoops(-1);
        RectTransform sr = profile.shadow.rectTransform;
        // One shadow squash cycle lasts 0.25+0.15+0.30+0.20 = 0.9 s and ends at scale 1, so the
        // loop restarts without a jump.
        seqProfileShadowScale.Append(sr.DOScale(new Vector3(0.95f, 1.1f, 1f), 0.25f).SetEase(Ease.OutSine));
        seqProfileShadowScale.Append(sr.DOScale(new Vector3(1.00f, 1.0f, 1f), 0.15f).SetEase(Ease.OutSine));
        seqProfileShadowScale.Append(sr.DOScale(new Vector3(1.00f, 1.05f, 1f), 0.30f).SetEase(Ease.OutSine));
        seqProfileShadowScale.Append(sr.DOScale(new Vector3(1.00f, 1.00f, 1f), 0.20f).SetEase(Ease.OutSine));
        seqProfileShadowScaleFX = seqProfileShadowScale;

        // Chooses between the full world-screen opening and jumping straight to the stage screen
        // for the current stage.
        if (onWorldScreen)
        {
            // A 1 s delay lets the cover fade (0.5–0.8 s) finish before the world elements start
            // moving.
            Init_WorldScreenFX(seq, 1);
        }
        else
        {
            Init_StageScreenFX();
        }
    }

    // 當前在主畫面的表演
    public void Init_WorldScreenFX(Sequence seq, float delaySec)
    {
        Color colorRed = new Color32(240, 35, 35, 255);
        RectTransform titleRect = basic.title[0].rectTransform;
        Vector2 titleOrigin = titleRect.anchoredPosition;
        // Title and subtitle are moved to fixed start points here, then tweened back to the
        // origins captured just above.
        titleRect.anchoredPosition = new Vector2(-80, 360);
        RectTransform subTitleRect = basic.subTitle.rectTransform;
        Vector2 subTitleOrigin = subTitleRect.anchoredPosition;
        subTitleRect.anchoredPosition = new Vector2(-110, 275);
        RectTransform window1 = world.window[0].window.rectTransform;
        RectTransform window2 = world.window[1].window.rectTransform;
        Vector2 window1Origin = window1.anchoredPosition;
        // A temporary CanvasGroup lets the whole arrow group fade as one unit; it is destroyed
        // once the fade ends.
        CanvasGroup cgArrow = world.arrows[0].parent.gameObject.AddComponent<CanvasGroup>();
        cgArrow.alpha = 0;
        cgArrow.gameObject.SetActive(true);
        CanvasGroup cgWindowTip = world.windowTip.rectTransform.parent.gameObject.AddComponent<CanvasGroup>();
        cgWindowTip.alpha = 0;
        cgWindowTip.gameObject.SetActive(true);
        RectTransform recTipDown = cgWindowTip.GetComponent<RectTransform>();
        Vector2 recTipDownOrigin = recTipDown.anchoredPosition;
        // The tip group and the circle group each start 50 units lower, then slide up to their
        // original positions while fading in.
        recTipDown.anchoredPosition += Vector2.down * 50;
        CanvasGroup cgCircle = world.circle[0].rectTransform.parent.gameObject.AddComponent<CanvasGroup>();
        cgCircle.alpha = 0;
        cgCircle.gameObject.SetActive(true);
        RectTransform recCircleDown = cgCircle.GetComponent<RectTransform>();
        Vector2 recCircleDownOrigin = recCircleDown.anchoredPosition;
        recCircleDown.anchoredPosition += Vector2.down * 50;

        // 太陽特效
        seq.Insert(delaySec, basic.sun[0].transform.DOScale(2, 0.8f).SetEase(Ease.OutSine));
        seq.Insert(delaySec, basic.sun[0].DOFade(1, 0.8f).SetEase(Ease.Linear));
        // This 0.2 s fade to an alpha already reached acts as a timer. At delay+1.0 its callback
        // destroys the large sun and shows the three small suns in white. It also places window1
        // on window2's spot so the next tween can slide it home.
        seq.Insert(delaySec + 0.8f, basic.sun[0].DOFade(1, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Object.DestroyImmediate(basic.sun[0].gameObject);
            // The list slot is emptied along with the destroyed object.
            basic.sun[0] = null;
            basic.sun[1].color = Color.white;
            basic.sun[2].color = Color.white;
            basic.sun[3].color = Color.white;
            basic.sun[1].gameObject.SetActive(true);
            basic.sun[2].gameObject.SetActive(true);
            basic.sun[3].gameObject.SetActive(true);
            basic.leafFX.SetActive(true);

            window1.anchoredPosition = window2.anchoredPosition;
        }));

        // 太陽打紅
        seq.Insert(delaySec + 1.0f, basic.sun[1].DOColor(colorRed, 0.2f).SetEase(Ease.InSine));
        // From delay+1.0 to 1.2 s the small suns go red; at 1.5 s they are reset to white and
        // turned red again, which gives a second flash.
        seq.Insert(delaySec + 1.0f, basic.sun[2].DOColor(colorRed, 0.2f).SetEase(Ease.InSine));
        seq.Insert(delaySec + 1.0f, basic.sun[3].DOColor(colorRed, 0.2f).SetEase(Ease.InSine));

        // 標題文字 "Sick god"
        seq.Insert(delaySec + 1.0f, titleRect.DOAnchorPos(titleOrigin, 0.35f).SetEase(Ease.OutSine));
        seq.Insert(delaySec + 1.0f, basic.title[0].DOFade(1, 0.35f).SetEase(Ease.InSine));

        // 三個窗戶
        seq.Insert(delaySec + 1.0f, window1.DOAnchorPos(window1Origin, 0.30f).SetEase(Ease.OutCubic));
        seq.Insert(delaySec + 1.0f, world.window[0].window.DOFade(1, 0.30f).SetEase(Ease.Linear));
        RectTransform sun1Rect = basic.sun[1].rectTransform;
        seq.Insert(delaySec + 1.0f, sun1Rect.DOAnchorPos(new Vector2(-215, 445), 0.30f).SetEase(Ease.OutCirc));
        // A repeat tween to the same position works only as a timed hook: at delay+1.5 it resets
        // the suns to white and reveals the subtitle.
        seq.Insert(delaySec + 1.3f, sun1Rect.DOAnchorPos(new Vector2(-215, 445), 0.20f).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            basic.sun[1].color = Color.white;
            basic.sun[2].color = Color.white;
            basic.sun[3].color = Color.white;
            basic.subTitle.gameObject.SetActive(true);
        }));
        RectTransform sun3Rect = basic.sun[3].rectTransform;
        seq.Insert(delaySec + 1.5f, basic.sun[1].DOColor(colorRed, 0.15f).SetEase(Ease.InSine));
        seq.Insert(delaySec + 1.5f, basic.sun[2].DOColor(colorRed, 0.15f).SetEase(Ease.InSine));
        seq.Insert(delaySec + 1.5f, basic.sun[3].DOColor(colorRed, 0.15f).SetEase(Ease.InSine));
        seq.Insert(delaySec + 1.5f, subTitleRect.DOAnchorPos(subTitleOrigin, 0.15f).SetEase(Ease.OutSine));
        seq.Insert(delaySec + 1.5f, sun3Rect.DOAnchorPos(new Vector2(-75, 200), 0.30f).SetEase(Ease.OutCirc));
        seq.Insert(delaySec + 1.5f, world.window[0].window.DOColor(Color.white, 0.30f).SetEase(Ease.Linear));
        seq.Insert(delaySec + 1.5f, world.window[1].mask.DOFade(0.5f, 0.3f).SetEase(Ease.Linear));
        // When the arrows are fully visible, their CanvasGroup is removed and the endless arrow
        // loop from InitArrowFX starts.
        seq.Insert(delaySec + 2.0f, cgArrow.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Object.DestroyImmediate(cgArrow);
            arrowFX.Restart();
        }));
        // 世界解鎖進度
        world.cgProgress.alpha = 0;
        world.cgProgress.gameObject.SetActive(true);

        // The percentage text is filled in before the progress block fades and slides in from 65
        // units right.
        CalculateStageProgress();
        seq.Insert(delaySec + 2.0f, world.cgProgress.DOFade(1, 0.35f).SetEase(Ease.Linear));
        RectTransform recWorldComplete = world.cgProgress.GetComponent<RectTransform>();
        recWorldComplete.anchoredPosition = new Vector2(65, 0);
        seq.Insert(delaySec + 2.0f, recWorldComplete.DOAnchorPos(Vector2.zero, 0.35f).SetEase(Ease.OutSine));
        // 左上紅色方塊
        Image redBlockImg = basic.redBlock.GetComponent<Image>();
        seq.Insert(delaySec + 2.0f, redBlockImg.DOFade(1, 0.3f).SetEase(Ease.Linear));
        // 世界提示文字
        seq.Insert(delaySec + 2.5f, recTipDown.DOAnchorPos(recTipDownOrigin, 0.3f).SetEase(Ease.OutCubic));
        seq.Insert(delaySec + 2.5f, cgWindowTip.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Object.DestroyImmediate(cgWindowTip);
        }));
        seq.Insert(delaySec + 2.6f, recCircleDown.DOAnchorPos(recCircleDownOrigin, 0.3f).SetEase(Ease.OutCubic));
        seq.Insert(delaySec + 2.6f, cgCircle.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Object.DestroyImmediate(cgCircle);
        }));
        // 返回按鈕呼吸燈
        RectTransform rectBack = basic.back.rectTransform;
        // The back button pops to 1.5 and returns (0.1 s each way, 0.2 s in total). OnPlay
        // activates it at the moment this tween starts.
        seq.Insert(delaySec + 3.2f, rectBack.DOScale(1.5f, 0.1f).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo).OnPlay(() =>
        {
            rectBack.gameObject.SetActive(true);
        }));

        // With delaySec 1 the last tween ends at about 4.4 s. Only then does the world screen
        // become the active state and clicks are released.
        seq.OnComplete(() => {
            Resources.UnloadUnusedAssets();
            manager.SetWorldScreenState(true);
            manager.SetLockClick(false);
        }).Play();
    }

    public void Init_StageScreenFX()
    {
        // Sets the world-screen elements straight to their final state without animation, so that
        // going back later shows a finished world screen.
        manager.SetWorldScreenState(false);
        world.panel.gameObject.SetActive(false);
        world.panel.alpha = 0;
        Color colorRed = new Color32(240, 35, 35, 255);
        // The large sun is destroyed here as well, so both opening paths leave the same set of
        // suns.
        Object.DestroyImmediate(basic.sun[0].gameObject);
        // These positions equal the end points of the sun tweens in Init_WorldScreenFX.
        basic.sun[1].rectTransform.anchoredPosition = new Vector2(-215, 445);
        basic.sun[1].color = colorRed;
        basic.sun[1].gameObject.SetActive(true);
        basic.sun[2].color = colorRed;
        basic.sun[2].gameObject.SetActive(true);
        basic.sun[3].rectTransform.anchoredPosition = new Vector2(-75, 200);
        basic.sun[3].color = colorRed;
        basic.sun[3].gameObject.SetActive(true);
        basic.title[0].color = Color.white;
        basic.title[0].gameObject.SetActive(true);
        basic.subTitle.gameObject.SetActive(true);
        basic.back.gameObject.SetActive(true);
        basic.leafFX.SetActive(true);
        basic.redBlock.GetComponent<Image>().color = colorRed;
        Color maskInitColor = world.window[1].mask.color;
        world.window[0].window.color = Color.white;
        // Keeps the mask's RGB and uses the 0.5 alpha that the world opening fades it to.
        world.window[1].mask.color = new Color(maskInitColor.r, maskInitColor.g, maskInitColor.b, 0.5f);
        world.windowTip.rectTransform.parent.gameObject.SetActive(true);
        world.arrows[0].parent.gameObject.SetActive(true);
        world.circle[0].rectTransform.parent.gameObject.SetActive(true);
        // The arrows are already visible here, so their loop starts at once.
        arrowFX.Restart();

        // 世界解鎖進度
        RectTransform recWorldComplete = world.cgProgress.GetComponent<RectTransform>();
        recWorldComplete.anchoredPosition = Vector2.zero;
        world.cgProgress.alpha = 1;
        world.cgProgress.gameObject.SetActive(true);
        CalculateStageProgress();


        // ----------------------------

        stage.panel.alpha = 1;
        stage.panel.gameObject.SetActive(true);
        stage.stageFX.SetActive(true);

        StageManagerData Data = manager.data;
        // item is zero-based while stage IDs start at 1. For example, stage 3 reads item[2].
        bool stg_got_item = Data.item[Data.stageID - 1];
        Sprite stg_item = stg_got_item ? SickGod.GetItemSprite() : null;
        SetStageInformations(true, stg_item);

        Sprite[] believer = SickGod.GetStageBeliever();
        // The scroller gets the current stage, builds its slots from stageMax, progress and the
        // believer sprites, then jumps to the current stage.
        scroller.SetStageID(Data.stageID);
        scroller.StageSlotInit(Data.stageMax, Data.progress, believer);
        scroller.StagePosInit(Data.stageID);

        seqProfileBorderMoveFX.Restart();
        seqProfileShadowScaleFX.Restart();

        scroller.AllowPlayDragSFX(true);

        Sequence seq_init = DOTween.Sequence().SetAutoKill();

        float delayFadeIn = 0.5f;
        seq_init.Insert(delayFadeIn, basic.fullPanel.DOFade(0, 0.3f).SetEase(Ease.Linear));

        // When a new stage has just been unlocked, the profile is made fully visible so
        // DragStartFX can fade it out. The scroller target moves to the next stage, and both start
        // after 1.5 s, as if the player had dragged there.
        if (SickGod.UnLockNewStage())
        {
            profile.believer.color = Color.white;
            profile.background.color = Color.white;
            profile.shadow.color = Color.black;
            profile.tail.color = Color.white;

            scroller.SetStageID(Data.stageID + 1);
            DragStartFX(1.5f);
            scroller.LocateStage(1.5f);

            seq_init.OnComplete(() =>
            {
                basic.fullPanel.gameObject.SetActive(false);
                manager.ItemCollectionCheck();
            });
        }
        else
        {
            // Otherwise the current stage's profile animates in from 1 s. The border loop is not
            // restarted again because it was restarted just above.
            profile.Init();
            scroller.SetBoardFX();

            float initDelaySec = 1;
            StageProfileFX2(seq_init, initDelaySec, Data.stageID, false, true);

            seq_init.OnComplete(() =>
            {
                basic.fullPanel.gameObject.SetActive(false);
                scroller.SetLockScroll(false);
                manager.SetLockClick(false);
                manager.ItemCollectionCheck();
            });
        }

        seq_init.Play();
    }

    // 初始化 - 兩邊箭頭
    public void InitArrowFX()
    {
        // Each cycle is 0.7 s. Each arrow moves 15 units outward in 0.1 s, squashes to 0.8 width
        // and back between 0.1 s and 0.4 s, then eases home by 0.7 s.
        Sequence seq = DOTween.Sequence().SetLoops(-1, LoopType.Restart);
        RectTransform leftrec = world.arrows[0];
        Vector2 leftOriginPos = leftrec.anchoredPosition;
        seq.Insert(0, leftrec.DOAnchorPos(leftOriginPos + Vector2.left * 15, 0.1f).SetEase(Ease.OutSine));
        seq.Insert(0.1f, leftrec.DOScaleX(0.8f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        seq.Insert(0.4f, leftrec.DOAnchorPos(leftOriginPos, 0.3f).SetEase(Ease.Linear));
        RectTransform rightrec = world.arrows[1];
        Vector2 rightOriginPos = rightrec.anchoredPosition;
        seq.Insert(0, rightrec.DOAnchorPos(rightOriginPos + Vector2.right * 15, 0.1f).SetEase(Ease.OutSine));
        seq.Insert(0.1f, rightrec.DOScaleX(0.8f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        seq.Insert(0.4f, rightrec.DOAnchorPos(rightOriginPos, 0.3f).SetEase(Ease.Linear));
        arrowFX = seq;
    }

    // 初始化 - UI互動反應
    public void InitUIEvent()
    {
        // buttons[0] gets a horizontal listener for world swiping, while buttons[1] and [2] share
        // the arrow handler. The item-show button and the item close button share one toggle
        // handler.
        UGUIHorizontalListener.Init(world.buttons[0], manager.WorldWindowEvent);
        UGUIClickListener.Init(world.buttons[1], manager.ArrowClickEvent);
        UGUIClickListener.Init(world.buttons[2], manager.ArrowClickEvent);
        UGUIClickListener.Init(basic.back.gameObject, manager.BackClickEvent);
        UGUIClickListener.Init(intro.btnItemShow, manager.ItemShowClickEvent);
        UGUIClickListener.Init(item.btnClose.gameObject, manager.ItemShowClickEvent);
        UGUIClickListener.Init(stage.btnPlay.gameObject, manager.PlayClickEvent);
    }

    // 切換世界線
    public void SwitchWorld(Sprite title, string subtitle, Sprite win, Sprite bg, bool unlocked, int worldID)
    {
        // 設定標題文字
        basic.title[0].sprite = title;
        basic.title[0].SetNativeSize();
        // The title starts at 1.5 scale and shrinks to 1, while the white copy in title[1] fades
        // out over it.
        basic.title[0].rectTransform.localScale = Vector3.one * 1.5f;
        basic.title[1].color = Color.white;
        basic.title[1].gameObject.SetActive(true);

        // 設定世界線視窗第一個
        world.window.Insert(0, world.window[2]);
        world.window.RemoveAt(3);
        world.window[0].window.transform.SetAsLastSibling();
        world.window[0].window.sprite = win;
        // A locked world's window is dimmed to 0.3 grey.
        world.window[0].window.color = unlocked ? Color.white : new Color(0.3f, 0.3f, 0.3f, 1);

        // 設定背景
        basic.bg.Insert(0, basic.bg[1]);
        basic.bg.RemoveAt(2);
        basic.bg[0].sprite = bg;
        basic.bg[0].color = new Color(1, 1, 1, 0);
        basic.bg[0].rectTransform.SetAsLastSibling();
        basic.bg[0].gameObject.SetActive(true);

        Sequence seqSwitch = DOTween.Sequence().SetAutoKill();
        // font
        RectTransform titleRect = basic.title[0].rectTransform;
        seqSwitch.Insert(0.0f, titleRect.DOScale(1, 0.35f).SetEase(Ease.OutCubic));
        seqSwitch.Insert(0.0f, basic.title[1].DOFade(0, 0.2f).SetEase(Ease.InSine));
        // DOText replaces the subtitle with a scramble of numerals over 0.5 s.
        seqSwitch.Insert(0.0f, basic.subTitle.DOText(subtitle, 0.5f, false, ScrambleMode.Numerals).SetEase(Ease.InExpo));

        // window
        RectTransform tempWindow_R1 = world.window[1].window.rectTransform;
        Vector2 tempWindow_P2 = world.window[2].window.rectTransform.anchoredPosition;
        Image tempMask = world.window[1].mask;
        tempMask.color = new Color32(200,200,210,0);
        tempMask.gameObject.SetActive(true);
        seqSwitch.Insert(0.0f, tempWindow_R1.DOAnchorPos(tempWindow_P2, 0.3f).SetEase(Ease.OutSine));
        seqSwitch.Insert(0.0f, world.window[1].window.DOFade(0, 0.2f).SetEase(Ease.Linear));
        seqSwitch.Insert(0.0f, tempMask.DOFade(0.5f, 0.2f).SetEase(Ease.Linear));

        // window
        RectTransform tempWindow_R2 = world.window[2].window.rectTransform;
        // This position must be read before tempWindow_R0 is moved below, because that object is
        // window[0].
        Vector2 tempWindow_P0 = world.window[0].window.rectTransform.anchoredPosition;
        seqSwitch.Insert(0.0f, tempWindow_R2.DOAnchorPos(tempWindow_P0, 0.3f).SetEase(Ease.OutSine));
        seqSwitch.Insert(0.0f, tempWindow_R2.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetEase(Ease.OutSine));

        // window
        RectTransform tempWindow_R0 = world.window[0].window.rectTransform;
        Vector2 tempWindow_P1 = world.window[1].window.rectTransform.anchoredPosition;
        Image tempMask0 = world.window[0].mask;
        tempMask0.color = Color.white;
        tempMask0.gameObject.SetActive(true);
        tempWindow_R0.GetComponent<CanvasGroup>().alpha = 1;
        // The new front starts at the old front's spot offset by (-25,25). It overshoots to
        // (+15,-15) in 0.25 s and settles back in 0.2 s, while its white mask fades away.
        tempWindow_R0.anchoredPosition = tempWindow_P1 + new Vector2(-25, +25);
        tempWindow_R0.gameObject.SetActive(true);
        seqSwitch.Insert(0.0f, tempWindow_R0.DOAnchorPos(tempWindow_P1 + new Vector2(+15,-15), 0.25f).SetEase(Ease.OutSine));
        seqSwitch.Insert(0.0f, tempMask0.DOFade(0, 0.2f).SetEase(Ease.InSine));
        seqSwitch.Insert(0.25f, tempWindow_R0.DOAnchorPos(tempWindow_P1, 0.20f).SetEase(Ease.Linear));

        if(unlocked)
            world.windowTip.text = windowTip[0];
        else
            world.windowTip.text = windowTip[worldID];
        // From() fades the tip text in from alpha 0 to its current alpha.
        seqSwitch.Insert(0.0f, world.windowTip.DOFade(0, 0.3f).From().SetEase(Ease.InSine));

        // bg
        seqSwitch.Insert(0.0f, basic.bg[0].DOFade(1, 0.3f).SetEase(Ease.OutSine));

        // circle
        seqSwitch.Insert(0.0f, world.circle[0].rectTransform.DOScale(2.5f, 0.1f).SetEase(Ease.OutSine));
        // The highlight circle grows to 2.5 and fades out in 0.1 s. It then jumps to marker
        // worldID+1 (world 0 uses circle[1]) and at 0.2 s shrinks back and fades in.
        seqSwitch.Insert(0.0f, world.circle[0].DOFade(0, 0.1f).SetEase(Ease.OutSine).OnComplete(()=> {
            world.circle[0].rectTransform.anchoredPosition = world.circle[worldID + 1].rectTransform.anchoredPosition;
        }));
        seqSwitch.Insert(0.2f, world.circle[0].rectTransform.DOScale(1, 0.1f).SetEase(Ease.OutSine));
        seqSwitch.Insert(0.2f, world.circle[0].DOFade(1, 0.1f).SetEase(Ease.OutSine));

        // An unlocked world shows its progress block sliding in. A locked world hides it, flashes
        // the three lock masks from white and drops the lock image in.
        if (unlocked)
        {
            world.cgProgress.alpha = 0;
            world.cgProgress.gameObject.SetActive(true);

            CalculateStageProgress();
            seqSwitch.Insert(0.0f, world.cgProgress.DOFade(1, 0.35f).SetEase(Ease.Linear));
            RectTransform recWorldComplete = world.cgProgress.GetComponent<RectTransform>();
            recWorldComplete.anchoredPosition = new Vector2(65, 0);
            seqSwitch.Insert(0.0f, recWorldComplete.DOAnchorPos(Vector2.zero, 0.35f).SetEase(Ease.OutSine));

            world.stageLock.SetActive(false);
        }
           
        else
        {
            world.cgProgress.gameObject.SetActive(false);

            for (int i = 0; i < 3; i++) {
                world.lockMask[i].color = Color.white;
                seqSwitch.Insert(0.0f, world.lockMask[i].DOFade(0, 0.2f).SetEase(Ease.InSine));
            }

            RectTransform lockTrans = world.lockImage;

            float lockAnchorPosY = lockTrans.anchoredPosition.y + 50;
            // From() starts the lock 50 units higher and drops it to its current y with an
            // overshoot.
            seqSwitch.Insert(0.0f, lockTrans.DOAnchorPosY(lockAnchorPosY, 0.5f).From().SetEase(Ease.OutBack));

            world.stageLock.SetActive(true);
        }
        seqSwitch.OnComplete(CB_SwitchWorld).Play();
    }

    // 計算世界線的收藏進度
    public void CalculateStageProgress()
    {
        StageManagerData Data = manager.data;
        // The completion figure is the average of two shares of stageMax: stages reached and items
        // collected. For example, with 10 stages, progress 4 and 3 items, (0.4+0.3)*50 = 35, shown
        // as "35%". Rounding is always up: 1 of 3 with no items gives 16.67, shown as 17.
        float journeyPct = (float)Data.progress / Data.stageMax;
        int itemCount = 0;
        // item needs at least stageMax entries.
        for (int i = 0; i < Data.stageMax; i++)
        {
            if (Data.item[i])
                itemCount++;
        }
        float itemPct = (float)itemCount / Data.stageMax;
        int integerPct = Mathf.CeilToInt((journeyPct + itemPct) * 50);
        world.textProgress.text = string.Format("{0}%", Mathf.Clamp(integerPct, 0, 100));
    }

    // 切換世界線 - 表演完畢
    public void CB_SwitchWorld()
    {
        // Hides or clears the back copies left by the rotation in SwitchWorld. That removes their
        // sprite references before unused assets are unloaded.
        basic.title[1].gameObject.SetActive(false);
        world.window[0].mask.gameObject.SetActive(false);
        world.window[1].window.color = new Color(1, 1, 1, 0);
        world.window[1].window.sprite = null;
        world.window[2].window.gameObject.SetActive(false);
        basic.bg[1].gameObject.SetActive(false);
        basic.bg[1].sprite = null;
        Resources.UnloadUnusedAssets();
        manager.SetLockClick(false);
    }

    // ---------------- UI表演 ----------------

    // 關卡選擇表演
    public void ShowStageScreen(StageManagerData data)
    {
        int stg_id = SickGod.GetStageID();
        // A stage counts as unlocked when it is at most one past the progress. With progress 4,
        // stages 1 to 5 are open.
        bool stg_unlocked = stg_id <= data.progress + 1;
        bool stg_got_item = data.item[stg_id - 1];
        Sprite stg_item = stg_got_item ? SickGod.GetItemSprite() : null;
        SetStageInformations(stg_unlocked, stg_item);
        scroller.AllowPlayDragSFX(true);

        Sprite[] believer = SickGod.GetStageBeliever();
        scroller.SetStageID(data.stageID);
        scroller.StageSlotInit(data.stageMax, data.progress, believer);
        // The scroller is placed at position 0 here; StageProfileFX1 then slides it to the
        // selected stage.
        scroller.StagePosInit(0);

        Sequence seq = DOTween.Sequence().SetAutoKill();

        // 黑屏淡出
        float fadeOutSec = 0.2f;
        // The world panel fades out over 0.2 s, then the stage panel is shown at full alpha.
        seq.Insert(0, world.panel.DOFade(0, fadeOutSec).OnComplete(() => 
        {
            // 收藏(故事)表演
            stage.panel.gameObject.SetActive(true);
            stage.panel.alpha = 1;
        }).SetEase(Ease.OutSine));
        // 角色顯示表演
        float profileShowFXTime = 0.5f + 0.05f * data.stageMax;
        int stageID = SickGod.GetStageID();
        StageProfileFX1(seq, fadeOutSec, stageID, profileShowFXTime);

        // 附加表演
        float delayAdditionalFX = (fadeOutSec + 0.7f) + profileShowFXTime;
        StageProfileFX2(seq, delayAdditionalFX, stageID, true, true);

        seq.OnComplete(CB_ShowStageScreen).Play();
    }

    // 關卡選擇表演 - 完畢
    public void CB_ShowStageScreen()
    {
        Resources.UnloadUnusedAssets();
        world.panel.gameObject.SetActive(false);
        manager.SetLockClick(false);
        manager.SetWorldScreenState(false);
        scroller.SetLockScroll(false);
        manager.ItemCollectionCheck();
    }

    // 設定關卡資訊 - 關卡頭像、故事名稱、介紹頭、獲獎項目
    public void SetStageInformations(bool unlocked, Sprite item)
    {
        if (unlocked)
        {
            profile.believer.sprite = SickGod.GetBeliever();
            profile.believer.SetNativeSize();
            SickGod.SetImagePivotOffset(profile.believer);
            profile.background.sprite = SickGod.GetGameBG();
            // The background starts transparent; StageProfileFX2 fades it in.
            profile.background.color = new Color(1, 1, 1, 0);

            StageParameters stParam = manager.data.GetStageParameters(SickGod.GetStageCode());
            intro.nameText.text = stParam.stageName;
            intro.briefText.text = stParam.stageBrief;
            intro.nameText.color = intro.briefText.color = Color.white;

            Image itemimg = intro.item;
            // A Unity object converts to bool, so this branch runs only for a non-null sprite.
            if (item)
            {
                itemimg.sprite = item;
                itemimg.rectTransform.anchoredPosition = new Vector2(35, -2);
                itemimg.rectTransform.sizeDelta = Vector2.one * 64;
                itemimg.SetNativeSize();
            }
            else
            {
                itemimg.sprite = intro.defaultItem;
                itemimg.rectTransform.anchoredPosition = new Vector2(35, 0);
                itemimg.SetNativeSize();
            }

            // The item-show button is visible only when the item was collected.
            intro.btnItemShow.SetActive(item);
        }
        else
        {
            // A locked stage shows the default believer, no background and grey placeholder text.
            profile.believer.sprite = profile.defaultBeliever;
            profile.believer.SetNativeSize();
            SickGod.SetImagePivotOffset(profile.believer);
            profile.background.sprite = null;
            profile.background.color = new Color32(185, 185, 185, 0);

            intro.nameText.text = "到底是誰咧？";
            intro.briefText.text =  "這一關會出現的是小浣熊還是長頸鹿只有兩個人知道，一個是我，一個是完成上一關的傢伙!!";
            intro.nameText.color = intro.briefText.color = Color.gray;

            Image itemimg = intro.item;
            itemimg.sprite = intro.defaultItem;
            itemimg.rectTransform.anchoredPosition = new Vector2(35, 0);
            itemimg.SetNativeSize();
        }
    }

    // 切換關卡時的模式切換 - 拖曳結束到伊謝謝轉場
    public void StageProfileFX1(Sequence seq, float delaySec, int stageID, float slideTime)
    {
        // 把拖曳外框座標設回原位
        profile.Init();

        RectTransform border = profile.border;
        // The border starts left at 1.1 scale and flies to the top with an OutBack overshoot. The
        // top point equals the origin that StageProfileFX2 uses.
        Vector2 originBorderPos = new Vector2(25, -10); // 居左
        Vector2 topBorderPos = new Vector2(110, 85); // 居上

        #region 居左
        border.anchoredPosition = originBorderPos;
        border.localScale = Vector3.one * 1.1f;
        #endregion

        #region Fly In - by Left
        seq.Insert(delaySec, border.DOAnchorPos(topBorderPos, 0.5f).SetEase(Ease.OutBack));
        seq.Insert(delaySec, border.DOScale(1f, 0.35f).SetEase(Ease.OutSine)); 
        #endregion

        scroller.SetStageID(stageID);
        Vector2 destPos = scroller.GetLocatePos(stageID);
        // The scroller root slides 0.7 s after the border starts. Stage effects turn on when the
        // slide starts, and the board effect is set when it lands.
        seq.Insert(delaySec + 0.7f, scroller.root.DOAnchorPos(destPos, slideTime).SetEase(Ease.OutCubic).OnPlay(() =>
        {
            stage.stageFX.SetActive(true);
        }).OnComplete(() =>
        {
            scroller.SetBoardFX();
        }));
    }

    // 切換關卡時的模式切換 - 面板顯示開始到介紹顯示完畢
    public void StageProfileFX2(Sequence seq, float delaySec, int stageID, bool restartProfileMoveFX, bool showBtnPlay)
    {
        //====================================
        // 角色顯示表演
        //====================================

        #region 設定 - 位置定義
        Vector2 originBorderPos = new Vector2(110, 85);
        // The shadow starts under the border and slides to an offset of (15,-20) from it.
        Vector2 originShadowPos = new Vector2(125, 65);
        #endregion

        //===============================================

        #region 設定 - 角色補間環
        seq.Insert(delaySec, profile.tail.DOFade(1, 0.05f).SetLoops(5, LoopType.Yoyo).SetEase(Ease.Linear).OnPlay(() => 
        {
            AudioPlayer.PlaySE(6);
        }));
        #endregion

        #region 設定 - 角色陰影位置
        RectTransform shadowRec = profile.shadow.rectTransform;
        shadowRec.anchoredPosition = originBorderPos;
        seq.Insert(delaySec + 0.5f, shadowRec.DOAnchorPos(originShadowPos, 0.3f).SetEase(Ease.OutSine));
        #endregion

        #region 設定 - 角色陰影淡入及動畫重啟
        // Once the shadow is visible, its scale loop always restarts. The border wobble restarts
        // only when the caller asks, for callers that have already restarted it.
        seq.Insert(delaySec + 0.5f, profile.shadow.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if(restartProfileMoveFX)
                seqProfileBorderMoveFX.Restart();
            seqProfileShadowScaleFX.Restart();
        }));
        #endregion

        seq.Insert(delaySec + 0.5f, profile.believer.DOFade(1, 0.3f).SetEase(Ease.Linear));
        seq.Insert(delaySec + 0.5f, profile.background.DOFade(1, 0.3f).SetEase(Ease.Linear));

        #region 設定 - 關卡數文字表演規格
        Vector2 numTextPos = new Vector2(-140, 180);
        stage.stageNum.color = new Color(1, 1, 1, 0);
        // For example, stage 3 shows "#3", rising 15 units while it fades in.
        stage.stageNum.text = string.Format("#{0}", stageID);
        stage.stageNum.rectTransform.anchoredPosition = numTextPos + Vector2.down * 15;
        seq.Insert(delaySec + 0.5f, stage.stageNum.rectTransform.DOAnchorPos(numTextPos, 0.35f).SetEase(Ease.OutSine));
        seq.Insert(delaySec + 0.5f, stage.stageNum.DOFade(1, 0.35f).SetEase(Ease.Linear));
        #endregion

        #region 設定 - 顯示關卡介紹表演

        // The introduction starts 0.1 s after the profile starts fading in.
        StageIntroductionFX(seq, delaySec + 0.6f, showBtnPlay, stageID);

        
        #endregion
    }

    // 切換關卡時的模式切換 - 顯示關卡介紹表演
    public void StageIntroductionFX(Sequence seq, float delaySec, bool showBtnPlay, int stageID)
    {
        intro.Ready();

        RectTransform rectName = intro.nameBlock.rectTransform;
        // The name and brief blocks slide in 0.1 s apart, each playing SE 3 and being activated
        // when its tween starts.
        seq.Insert(delaySec, rectName.DOAnchorPos(intro.introPos[0], 0.2f).SetEase(Ease.OutCubic).OnPlay(() =>
        {
            AudioPlayer.PlaySE(3);
            intro.nameBlock.gameObject.SetActive(true);
        }));
        seq.Insert(delaySec, intro.nameBlock.DOColor(Color.black, 0.2f).SetEase(Ease.InSine));
        RectTransform rectBrief = intro.briefBlock.rectTransform;
        seq.Insert(delaySec + 0.1f, rectBrief.DOAnchorPos(intro.introPos[1], 0.2f).SetEase(Ease.OutCubic).OnPlay(() =>
        {
            AudioPlayer.PlaySE(3);
            intro.briefBlock.gameObject.SetActive(true);
        }));
        seq.Insert(delaySec + 0.1f, intro.briefBlock.DOColor(Color.black, 0.2f).SetEase(Ease.InSine));
        StageWorld sw = SickGod.GetStageWorld();
        bool showItemSlot = false;

        // Only the two story worlds have item slots. Story2 IDs are offset by 10, so stage 4 in
        // Story2 checks item 14.
        if (sw == StageWorld.Story1 || sw == StageWorld.Story2)
        {
            int itemID =  sw == StageWorld.Story1 ? stageID : stageID + 10;
            showItemSlot = Item_StoryMode.ShowItemSlot(itemID);
        }

        if (showItemSlot)
        {
            RectTransform rectitemCG = intro.itemCG.GetComponent<RectTransform>();
            intro.itemCG.gameObject.SetActive(true);
            seq.Insert(delaySec + 0.2f, rectitemCG.DOAnchorPos(intro.introPos[2], 0.3f).SetEase(Ease.OutCubic).OnPlay(() =>
            {
                AudioPlayer.PlaySE(3);
            }));
            seq.Insert(delaySec + 0.2f, intro.itemCG.DOFade(1, 0.3f).SetEase(Ease.Linear));
        }
        else
            intro.itemCG.gameObject.SetActive(false);

        if (showBtnPlay)
        {
            // The play button waits for the item slot when one is shown: 0.3 s instead of 0.2 s.
            float delayBtnPlay = showItemSlot ? 0.3f : 0.2f;
            RectTransform rectBtnPlay = stage.btnPlay.rectTransform;
            rectBtnPlay.anchoredPosition = new Vector2(-10, -150);
            rectBtnPlay.gameObject.SetActive(true);
            seq.Insert(delaySec + delayBtnPlay, rectBtnPlay.DOAnchorPosY(10, 0.25f).SetEase(Ease.OutCubic).OnPlay(() =>
            {
                AudioPlayer.PlaySE(3);
            }));
            // After rising from y -150 to 10, the button pulses once in height (0.2 s in total).
            // Only then does the stage board accept clicks.
            seq.Insert(delaySec + delayBtnPlay + 0.25f, rectBtnPlay.DOScale(new Vector3(1, 1.05f, 1), 0.1f).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                scroller.stageClickBoard.SetClickable(true);
            }));
        }
    }

    // 拖曳開始時的表演
    public void DragStartFX(float delaySec)
    {
        // Killing a pending drag-end sequence stops its OnComplete from releasing locks during a
        // new drag; its OnKill clears this field.
        seqDragCompletedFX?.Kill();
        manager.SetLockClick(true);
        stage.btnPlay.gameObject.SetActive(false);
        intro.btnItemShow.SetActive(false);
        Sequence seq = DOTween.Sequence().SetAutoKill();

        seq.Insert(delaySec, profile.tail.DOFade(0, 0.1f).SetEase(Ease.OutSine));
        seq.Insert(delaySec, profile.believer.DOFade(0, 0.2f).SetEase(Ease.OutSine));
        seq.Insert(delaySec, profile.background.DOFade(0, 0.2f).SetEase(Ease.OutSine));
        seq.Insert(delaySec, profile.shadow.DOFade(0, 0.2f).SetEase(Ease.OutSine));
        seq.Insert(delaySec, stage.stageNum.DOFade(0, 0.2f).SetEase(Ease.OutSine));
        RectTransform introRect = intro.panel.GetComponent<RectTransform>();
        // The intro panel slides 35 units right while it fades. DragCompletedFX later snaps it
        // back to zero at full alpha.
        seq.Insert(delaySec, introRect.DOAnchorPos(Vector2.right * 35, 0.3f).SetEase(Ease.OutSine));
        seq.Insert(delaySec, intro.panel.DOFade(0, 0.3f).SetEase(Ease.OutSine));
        seq.Play();
    }

    // 拖曳完成後的表演
    public void DragCompletedFX(int stageID)
    {
        // Stores the new stage in the data before anything below reads the stage ID, the item flag
        // or the stage parameters.
        manager.data.SetStageID(stageID);
        int stg_id = SickGod.GetStageID();
        bool stg_unlocked = stg_id <= manager.data.progress + 1;
        bool stg_got_item = manager.data.item[stg_id - 1];
        Sprite stg_item = stg_got_item ? SickGod.GetItemSprite() : null;
        SetStageInformations(stg_unlocked, stg_item);

        RectTransform introRect = intro.panel.GetComponent<RectTransform>();
        introRect.anchoredPosition = Vector2.zero;
        intro.panel.alpha = 1;
        // Rewinding returns the shadow to its starting scale; StageProfileFX2 restarts the loop
        // once the shadow is visible again.
        seqProfileShadowScaleFX.Rewind();

        seqDragCompletedFX = DOTween.Sequence().SetAutoKill();
        
        Sequence seq = seqDragCompletedFX;
        float delayFX = 0;

        // The play button is passed stg_unlocked, so a locked stage never shows it.
        StageProfileFX2(seq, delayFX, stageID, false, stg_unlocked);

        // The field is cleared whether the sequence auto-kills after finishing or DragStartFX
        // kills it early.
        seq.OnKill(()=> { seqDragCompletedFX = null; });
        seq.OnComplete(() => 
        {
            Resources.UnloadUnusedAssets();
            manager.SetLockClick(false);
    		scroller.SetLockScroll(false);

            // 解鎖物品道具 - 第一層
            if (Item_StoryMode.OnCollection(15) && SickGod.GetStageWorld() == StageWorld.Story1) {

                int stageItem = SickGod.GetStageID();
                if (manager.itemEventDetector != null)
                {
                    manager.itemEventDetector(stageItem);
                }
            }

        });

        seq.Play();
    }

    public void BackMainSelect()
    {

        // Drag sounds and scrolling stop and board effects are cleared before the stage screen
        // fades away.
        scroller.AllowPlayDragSFX(false);

        scroller.SetLockScroll(true);
        scroller.ClearBoardFX();

        // The world panel is activated while its alpha is still 0 from the earlier fade. It
        // becomes visible only through the fade at 0.5 s below.
        world.panel.gameObject.SetActive(true);

        stage.stageFX.SetActive(false);
        stage.btnPlay.gameObject.SetActive(false);
        
        Sequence seq = DOTween.Sequence().SetAutoKill();

        RectTransform rectBack = basic.back.rectTransform;
        seq.Insert(0, rectBack.DOScale(1.5f, 0.1f).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo));
        seq.Insert(0, profile.believer.DOFade(0, 0.3f).SetEase(Ease.OutSine));
        seq.Insert(0, profile.background.DOFade(0, 0.3f).SetEase(Ease.OutSine));
        seq.Insert(0, profile.tail.DOFade(0, 0.3f).SetEase(Ease.OutSine));
        seq.Insert(0.3f, stage.panel.DOFade(0, 0.2f).SetEase(Ease.OutSine));
        seq.Insert(0.5f, world.panel.DOFade(1, 0.2f).SetEase(Ease.OutSine));

        // The sequence ends at 0.7 s, when the stage panel has faded out and the world panel has
        // faded in.
        seq.OnComplete(()=> {

            BackMainSelectCompleted();
        });

        seq.Play();

	}

	public void BackMainMenu() {
        Sequence seq = DOTween.Sequence().SetAutoKill();

        RectTransform tran = basic.back.rectTransform;
        seq.Insert(0, tran.DOScale(1.5f, 0.1f).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo));

        // The full-screen cover starts transparent and fades to opaque over 0.3 s before the scene
        // changes.
        basic.fullPanel.color = new Color(1,1,1,0);
        basic.fullPanel.gameObject.SetActive(true);
        seq.Insert(0, basic.fullPanel.DOFade(1, 0.3f).SetEase(Ease.OutSine));

        seq.OnComplete(() => {
			// All tweens stop before the switch, so none keep running on objects of the unloaded
			// scene.
			DOTween.KillAll(false);
			SceneSystem.SwitchScene("Menu");
		});
        
        seq.Play();
    }

    public void BackMainSelectCompleted()
    {
        stage.panel.gameObject.SetActive(false);
        // Rewind stops the two endless profile loops and resets them while the stage panel is
        // hidden.
        seqProfileBorderMoveFX.Rewind();
        seqProfileShadowScaleFX.Rewind();
        manager.SetWorldScreenState(true);
        manager.SetLockClick(false);
    }

    public void ShowItemScreen(bool show)
    {
        // Opening locks scrolling and passes the stage's feedback, description, clue and the
        // current border position to the item view; its callback clears the manager's item-click
        // lock. Closing releases the click lock and the scroll lock.
        if (show)
        {
            scroller.SetLockScroll(true);
            Sprite believer = SickGod.GetSickBeliever();
            Sprite itemSprite = SickGod.GetItemSprite();
            StageParameters p = SickGod.GetStageParam();
            string[] fb = p.successedFeedback;
            string description = p.itemDescription;
            string clue = p.clue; // 提示
            Vector2 tranPos = profile.border.anchoredPosition;
            item.Launch(believer, itemSprite, fb, description, clue, tranPos, () =>
            {
                manager.onLockItemClick = false;
			});

            
        }
        else
        {
            item.Close(() =>
            {
                manager.SetLockClick(false);
                scroller.SetLockScroll(false);
			});

            
        }

    }

    public void LogoFX()
    {
        scroller.SetLockScroll(true);

        logo.cg.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence().SetAutoKill();

        // DOColor to the colour already set is a 0.1 s timer that flashes the play button dark
        // grey before setting it back to white.
        Color focus = new Color(0.35f, 0.35f, 0.35f, 1);
        Image img = stage.btnPlay;
        img.color = focus;
        seq.Insert(0, img.DOColor(focus, 0.1f).SetEase(Ease.OutExpo).OnComplete(()=> {
            img.color = Color.white;
        }));

        // One TweenParams gives the logo shrink and the four border moves the same OutExpo ease
        // over 1 s.
        TweenParams ParamsSeq = new TweenParams().SetEase(Ease.OutExpo);
        seq.Insert(0, logo.logo.DOScale(0f, 1f).SetAs(ParamsSeq));
        seq.Insert(0, logo.border[0].DOAnchorPos(Vector2.zero, 1f).SetAs(ParamsSeq));
        seq.Insert(0, logo.border[1].DOAnchorPos(Vector2.zero, 1f).SetAs(ParamsSeq));
        seq.Insert(0, logo.border[2].DOAnchorPos(Vector2.zero, 1f).SetAs(ParamsSeq));
        seq.Insert(0, logo.border[3].DOAnchorPos(Vector2.zero, 1f).SetAs(ParamsSeq));
        // After the logo closes, every tween is stopped and the Story scene is loaded.
        seq.OnComplete(()=> {
            DOTween.KillAll(false);
            SceneSystem.SwitchScene("Story");
        });
        seq.Play();
    }
}
