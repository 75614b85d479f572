/*
 * Runs the stage-results screen. Launch fills in the believer portrait, feedback balloon, stage
 * name, score, a random comment and the unlock tips, and wires up the click handlers. It then
 * starts the GAF background clip and the DOTween score timeline. Frame triggers on the background
 * reveal the believer and the balloon. When the score timeline ends, the switch button is wired;
 * clicking it shrinks the score and plays the rift and comment reveal, followed by the bottom
 * buttons. The lockUI flag gates every click handler, and animation completions clear it; the back
 * button chains a fade to black, the item tip, the stage tip and the scene switch.
 */
using DG.Tweening;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;
using UnityEngine.UI;

public class StageClear : MonoBehaviour
{
    [Header("評價對話")]
    public string[] tutuComment = {
        "呼~今天又勸戒了一位迷途的羔羊，願這位信徒受到病病神der庇佑!!",
        "點化的恰到好處!! 感覺林周罵的睫毛都愉悅了起來，超翹der!!",
        "作得好!! 我們的信徒越來越多了!! 下一位別吃藥!! 我們繼續!",
        "雖然速度上有點障礙，但整體來說是個迅速的病病!! 祢是快龍吧?",
        "這麼威猛的傳教，如果你的螢幕是人，應該鼻青臉腫了!!",
        "87分，不能再多了，再多，你就要進化成比比鳥了，比比!!",
        "我知道你今天超有病的!! 但是還不及林周罵的一萬分之一呢!!",
        "這次點化得很精準，就送你三雙小熊貓的小襪襪，別謝我惹~",
        "點得不錯!! 你是不是有偷偷藏聖品在家裡? 這次傳教太屌了",
        "又多了一個信徒惹，可以請他幫我端茶水嗎? 我最近有點懶",
        "今天的你太有病了!! 點化順利得像昨天吃壞肚子的水獺海格!",
        "超有病的! 今天的你散發出渾然天成的...傳教之力呀! 再接再厲!",
        "就是你了，把信仰帶給週圍正常又北七的人們! 你就是傳病人!!",
        "我觀察你很久了，這麼會點化的病病人... 你ㄊㄇㄉ根本是奇才!!",
        "作為一個低等的火山菌，你的點化能力非常好，葛萊芬多加1分!",
        "你還有進步的空間，但是別喪氣，你可以請我當家教，一小時一千",
        "又有新的信徒加入了我們的行列呢!! 希望我們都能保持發病的美好",
        "這次怎麼這麼順利... 你到底是嗑了什麼? 該不會是蜥蜴的屁毛?",
        "這次還不賴喔... 你到底是嗑了什麼? 該不會是臘腸狗的小蛋蛋?",
        "如果我是你媽，一定會以你為榮，放心~我不會跟你媽說的!!",
        "你這麼會傳教，你家的鄰居知道嗎? 還不快點告訴他們你的超能力!",
        "拯救人們不是在拯救他而已，而是幫助這個世界變得更長頸鹿!!",
        "上次有個傳教失敗的，被我埋在大象便便裡。嗯? 你以為我在開玩笑?",
        "就是這樣!! 保持下去，你一定能夠成為舉世聞名的大病傳教師!!"
    };
    /// <summary>
    /// Picked by position: entry 0 for Story2 stage 8, entry 1 for stage 9, entry 2 for stage 10.
    /// </summary>
    public string[] specialComment = {
        "果然是被選召的北七病病，成功讓我回到家，今天請你吃炸樹皮全餐!!",
        "我們成功拉攏三眼醬加入，病病尼要發表什麼樣的感言嗎?",
        "危機還沒有解除!快去把贊助聖品帶回家!讓我們有更多的樹皮可以吃!"
    };
    /// <summary>
    /// Passed to rift.Init in ShowRift; Init_Comment clears it only for Story2 stage 8, the same
    /// case that swaps in TuTuHead.
    /// </summary>
    private bool tutuFX = true;

    /* Prefap */

    public Canvas canvas;
    [Header("SWF動畫")]
    public GAFMovieClip bg;
    /// <summary>
    /// Replaced in NewItemUnlockCheck and NewWorldUnlockCheck by the clip from SickGod.GetSWF, so
    /// later stop, play and hide calls act on the tip shown last.
    /// </summary>
    public GAFMovieClip tip;

    [Header("裂縫動畫")]
    public StageClearRift rift;

    [Header("信徒")]
    public Image believer;
    public RectTransform mark;
    /// <summary>
    /// Holds two texts filled from content[0] and content[1]; the parent of feedback[0] is the
    /// panel that ShowBalloon animates.
    /// </summary>
    public Text[] feedback;

    [Header("黑色塊")]
    public Image blackBlock;

    [Header("關卡名稱與分數")]
    public Text[] result;

    [Header("評論")]
    public Image commentChar;
    public Image commentTitle;
    /// <summary>
    /// Indices 0 and 1 get the random sprites; indices 2 and 3 fade out while those appear.
    /// </summary>
    public Image[] comments;
    public Text comment2;
    /// <summary>
    /// The random index into this array also indexes names1, so the sprite and the first title word
    /// are chosen together.
    /// </summary>
    public Sprite[] bigtextLeft;
    public Sprite[] bittextRight;
    public Sprite TuTuHead;

    [Header("黑幕")]
    public Image fullPanel;

    [Header("按鈕")]
    public Image[] bottomButtons;
    public RectTransform buttonSwitch;
    public GameObject buttonItem;
    public GameObject buttonNewStage;

    [Header("道具")]
    public Image item;
    public Text itemBrief;
    public Image fbShareTip;
    public Sprite[] fbShareTipSprites;

    [Header("關卡提示")]
    public Text stageTip;

    [Header("音效")]
    public AudioClip[] sfx;

    //Logic code
    public bool lockUI;
    /// <summary>
    /// Set only for Story2 stage 9; SwitchScene then plays the ending movie if PlayerPrefs has not
    /// yet recorded it.
    /// </summary>
    bool endingVideoCheck;
    /// <summary>
    /// Two-word title built in Init_Comment and sent as the title for the Plurk and Line shares.
    /// </summary>
    string socialResult;

    // 啟動
    public void Launch(Sprite sprBeliever, string[] textFeedback, string currentStage, int currentScore, Sprite itemSprite, string itemDescription, string newStage)
    {
        // Content is filled before BG_Play and RunScore start, because their triggers and tweens
        // only reveal objects that were already set up.
        canvas.worldCamera = Camera.main;
        Init_Believer(sprBeliever, textFeedback);// 信徒
        Init_Score(currentStage, currentScore);// 分數表
        Init_Comment();// 評語
        Init_TipWindow(itemSprite, itemDescription, newStage);// 道具與關卡提示
        Init_ButtonEvent();// 按鈕

        BG_Play();// 動畫開始
        RunScore();// 分數表
    }

    // 信徒
    public void Init_Believer(Sprite spr, string[] content)
    {
        believer.sprite = spr;
        // Resizes the image to the sprite's pixel size, so the portrait size follows whichever
        // sprite is passed in.
        believer.SetNativeSize();
        SickGod.SetImagePivotOffset(believer);

        feedback[0].text = content[0];
        feedback[1].text = content[1];
    }

    // 分數表
    public void Init_Score(string currentStage, int currentScore)
    {
        result[0].text = string.Format("「 {0} 」", currentStage);
        // Pads to eight digits, so 1234 becomes "00001234"; this matches the "00000000" scramble
        // start in RunScore.
        result[1].text = currentScore.ToString().PadLeft(8, '0');
    }

    // 評語
    public void Init_Comment()
    {
        // x and y each pick both a sprite and the matching word from names1 and names2; for
        // example, x = 1 and y = 5 gives 完美 plus 天才.
        int x = Random.Range(0, bigtextLeft.Length);
        comments[0].sprite = bigtextLeft[x];
        comments[0].SetNativeSize();
        int y = Random.Range(0, bittextRight.Length);
        comments[1].sprite = bittextRight[y];
        comments[1].SetNativeSize();
        string[] names1 = { "超有", "完美", "手指", "神奇", "點化", "發病", "傳教" };
        string[] names2 = { "天賦", "炸裂", "抽筋", "菊花", "教授", "天才", "聖手" };
        socialResult = names1[x] + names2[y];

        // Only the Story2 world has special stages, 8, 9 and 10; every other stage falls through
        // to a random tutuComment.
        bool specialStage = (SickGod.GetStageWorld() == StageWorld.Story2);
        int stageID = SickGod.GetStageID();
        if (specialStage && stageID == 8)
        {
            comment2.text = specialComment[0];
            commentChar.sprite = TuTuHead;
            commentChar.SetNativeSize();
            tutuFX = false;
        }
        else if (specialStage && stageID == 9)
        {
            comment2.text = specialComment[1];
            endingVideoCheck = true;
        }
        else if (specialStage && stageID == 10)
        {
            comment2.text = specialComment[2];
        }
        else
        {
            // The integer overload of Random.Range excludes the maximum, so z is a valid index.
            int z = Random.Range(0, tutuComment.Length);//0~23
            comment2.text = tutuComment[z];
        }
    }

    // 道具與關卡提示
    public void Init_TipWindow(Sprite itemSprite, string itemDescription, string newStage)
    {
        // With a null sprite, the item image and brief are left as they were; NewItemUnlockCheck
        // later decides whether to show them from whether itemBrief.text is empty.
        if (itemSprite != null)
        {
            item.sprite = itemSprite;
            item.SetNativeSize();
            itemBrief.text = itemDescription;
        }
        // An empty newStage makes NewWorldUnlockCheck skip the stage tip.
        stageTip.text = newStage;
    }

    // 按鈕
    public void Init_ButtonEvent()
    {
        //底部按鈕
        for (int i = 0; i < 4; i++)
        {
            // All four buttons share one handler, which branches on the GameObject name.
            UGUIClickListener.Init(bottomButtons[i].gameObject, ClickBottomBtnEvent);
        }

        //按鈕<關閉>事件
        UGUIClickListener.Init(buttonItem, ClickTipWindowEvent);
        UGUIClickListener.Init(buttonNewStage, ClickTipWindowEvent);
    }

    #region BG

    void BG_Play()
    {
        // Triggers fire at fixed frames: the believer at 20, the balloon at 80, popup sounds at
        // 19, 30 and 68, and the loop at the last frame.
        bg.addTrigger(ShowBeliever, 20);
        bg.addTrigger(ShowBalloon, 80);
        // At the last frame the clip jumps back to frame 89, so only frames 89 to the end repeat
        // and the intro plays once.
        bg.addTrigger(BG_Loop, bg.getFramesCount());
        bg.addTrigger(PlayPopupSFX, 19);
        bg.addTrigger(PlayPopupSFX, 30);
        bg.addTrigger(PlayPopupSFX, 68);
        bg.gameObject.SetActive(true);
    }

    void BG_Loop(GAFBaseClip obj)
    {
        // Invoke with zero delay runs the jump on a later update rather than inside the clip's
        // trigger callback; Invoke resolves to the parameterless overload.
        Invoke("BG_Loop", 0);
    }

    void BG_Loop()
    {
        bg.gotoAndPlay(89);
    }

    void ShowBeliever(GAFBaseClip obj)
    {
        Sequence sequence = DOTween.Sequence().SetAutoKill();
        RectTransform recTrans = believer.rectTransform;
        recTrans.gameObject.SetActive(true);

        // From() starts the believer at x = -50 and eases it into its placed position.
        sequence.Insert(0, recTrans.DOAnchorPosX(-50, 0.5f).From().SetEase(Ease.OutCubic).OnPlay(() => { PlayPopupSFX(null); }));
        // Starts 0.7 s in; five yoyo loops of 0.08 s end on the forward pass, leaving the mark at
        // scale 1.
        sequence.Insert(0.7f, mark.DOScale(1, 0.08f).SetEase(Ease.Linear).SetLoops(5, LoopType.Yoyo).OnPlay(() =>
        {
            AudioPlayer.PlaySE(sfx[1]);
            mark.gameObject.SetActive(true);
        }));
        sequence.Play();
    }

    void ShowBalloon(GAFBaseClip obj)
    {
        // Removes its own trigger so the balloon entrance runs only once.
        bg.removeTrigger(ShowBalloon, 80);

        Sequence sequence = DOTween.Sequence().SetAutoKill();
        RectTransform recTransPanel = feedback[0].rectTransform.parent.GetComponent<RectTransform>();
        recTransPanel.gameObject.SetActive(true);

        sequence.Insert(0, recTransPanel.DOAnchorPosX(-170, 0.2f).From().SetEase(Ease.OutCubic).OnPlay(() => { PlayPopupSFX(null); }));
        // Two yoyo loops squash the panel to 0.9 on X and return it to its previous width.
        sequence.Insert(0.2f, recTransPanel.DOScaleX(0.9f, 0.1f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo));
        sequence.Play();
    }
    #endregion

    #region 結算分數
    void RunScore()
    {
        Sequence sequence = DOTween.Sequence().SetAutoKill();
        // The first tweens start 3 s in. The timeline then runs: flash at 3.0 s, block expands at
        // 3.3 s, stage name at 3.5 s, score at 3.7 s, switch button at 4.9 s.
        float timer = 3;

        //黑色遮罩閃爍
        RectTransform blackBlockRect = blackBlock.rectTransform;
        sequence.Insert(timer, blackBlockRect.DOScaleY(0.2f, 0.3f).OnPlay(() =>
        {
            blackBlockRect.gameObject.SetActive(true);
        }));
        // Six yoyo loops of 0.05 s flicker the alpha for 0.3 s; an even count ends back at the
        // starting alpha.
        sequence.Insert(timer, blackBlock.DOFade(0, 0.05f).SetEase(Ease.OutSine).SetLoops(6, LoopType.Yoyo));
        timer += 0.3f;

        //黑色遮罩隱藏
        sequence.Insert(timer, blackBlockRect.DOScaleY(1, 0.2f).SetEase(Ease.OutBack).ChangeStartValue(0, -1f).OnPlay(() =>
        {
            AudioPlayer.PlaySE(sfx[2]);
            blackBlockRect.localScale = new Vector2(1, 0);
        }));
        timer += 0.2f;

        //關卡名稱
        RectTransform textRect0 = result[0].rectTransform;
        sequence.Insert(timer, textRect0.DOAnchorPosX(35, 0.3f).SetEase(Ease.OutCubic));
        sequence.Insert(timer, result[0].DOFade(1, 0.3f).SetEase(Ease.Linear));
        timer += 0.2f;

        //分數數字
        RectTransform textRect1 = result[1].rectTransform;
        sequence.Insert(timer, textRect1.DOAnchorPosX(35, 0.3f).SetEase(Ease.OutCubic));
        sequence.Insert(timer, result[1].DOFade(1, 0.3f).SetEase(Ease.Linear));
        // Over 1 s the text goes from "00000000" to the real score, scrambling with digits.
        sequence.Insert(timer, result[1].DOText("00000000", 1, false, ScrambleMode.Numerals).From().SetEase(Ease.Linear).OnPlay(() => { AudioPlayer.PlaySE(sfx[3]); }));
        timer += 1.2f;

        //按鈕
        sequence.Insert(timer, buttonSwitch.DOScale(1, 0.3f).SetEase(Ease.OutBack).OnPlay(() =>
        {
            PlayPopupSFX(null);
        }));

        // The switch button gets its listener and lockUI is released only after every inserted
        // tween has finished.
        sequence.OnComplete(() =>
        {
            UGUIClickListener.Init(buttonSwitch.gameObject, ClickSwitchEvent);
            lockUI = false;
        });
        sequence.Play();

    }
    #endregion

    #region 異次元的裂縫
    void ShowRift()
    {
        AudioPlayer.PlaySE(sfx[2]);
        Sequence sequence = DOTween.Sequence().SetAutoKill();

        float timer = 0;
        // rift.Init inserts its own tweens and advances timer by reference, so the comment tweens
        // below start after the rift.
        rift.Init(sequence, ref timer, tutuFX);

        //評語
        RectTransform textRect3 = commentChar.rectTransform;
        sequence.Insert(timer, textRect3.DOAnchorPos(new Vector2(285, -130), 0.2f).SetEase(Ease.OutCubic).OnPlay(() =>
        {
            AudioPlayer.PlaySE(sfx[0]);
            textRect3.gameObject.SetActive(true);
        }));
        // Squashes X to 0.9 for 0.1 s, then the next tween restores full scale.
        sequence.Insert(timer + 0.2f, textRect3.DOScale(new Vector3(0.9f, 1, 0), 0.1f).SetEase(Ease.OutSine));
        sequence.Insert(timer + 0.3f, textRect3.DOScale(1, 0.1f).SetEase(Ease.OutSine));
        timer += 0.3f;

        RectTransform textRect4 = commentTitle.rectTransform;
        sequence.Insert(timer, textRect4.DOAnchorPos(new Vector2(20, -105), 0.2f).SetEase(Ease.OutCubic).OnPlay(() =>
        {
            AudioPlayer.PlaySE(sfx[0]);
            textRect4.gameObject.SetActive(true);
        }));
        timer += 0.2f;

        RectTransform textRect0 = comments[0].rectTransform;
        sequence.Insert(timer, textRect0.DOScale(1, 0.1f).SetEase(Ease.OutCubic).OnPlay(() =>
        {
            textRect0.gameObject.SetActive(true);
            AudioPlayer.PlaySE(sfx[5]);
        }));
        // The placeholder line text fades out while the matching sprite scales in.
        sequence.Insert(timer, comments[2].DOFade(0, 0.2f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            comments[2].gameObject.SetActive(false);//台詞文字
        }));
        timer += 0.1f;

        RectTransform textRect1 = comments[1].rectTransform;
        sequence.Insert(timer, textRect1.DOScale(1, 0.1f).SetEase(Ease.OutCubic).OnPlay(() =>
        {
            textRect1.gameObject.SetActive(true);
            AudioPlayer.PlaySE(sfx[5]);
        }));
        sequence.Insert(timer, comments[3].DOFade(0, 0.2f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            comments[3].gameObject.SetActive(false);//台詞文字
        }));
        timer += 0.3f;

        RectTransform textRect2 = comment2.rectTransform;
        sequence.Insert(timer, textRect2.DOAnchorPos(new Vector2(-70, -285), 0.35f).SetEase(Ease.OutSine));
        sequence.Insert(timer, comment2.DOFade(1, 0.35f).SetEase(Ease.Linear));

        // The bottom buttons start only after the whole rift and comment sequence completes.
        sequence.Play().OnComplete(ShowBottomButtons);
    }
    #endregion

    void ShowBottomButtons()
    {
        Sequence sequence = DOTween.Sequence().SetAutoKill();
        // All four buttons are activated first so each tween is visible from its start.
        for (int i = 0; i < 4; i++)
        {
            bottomButtons[i].gameObject.SetActive(true);
        }

        //底部按鈕
        RectTransform buttonsRect0 = bottomButtons[0].rectTransform;
        // Entrances are staggered: button 0 at 0 s, button 3 at 0.2 s, button 2 at 0.4 s, and
        // button 1 at 0.8 s, which rises to y 25 and settles at y 1.
        sequence.Insert(0, buttonsRect0.DOAnchorPos(new Vector2(1, 0), 0.35f).SetEase(Ease.OutSine).OnPlay(() => { AudioPlayer.PlaySE(sfx[0]); }));
        RectTransform buttonsRect1 = bottomButtons[3].rectTransform;
        sequence.Insert(0.2f, buttonsRect1.DOAnchorPos(new Vector2(-3, 5), 0.35f).SetEase(Ease.OutSine).OnPlay(() => { AudioPlayer.PlaySE(sfx[0]); }));
        sequence.Insert(0.35f, bottomButtons[6].DOFade(0, 0.25f).SetEase(Ease.OutCubic));
        RectTransform buttonsRect2 = bottomButtons[2].rectTransform;
        sequence.Insert(0.4f, buttonsRect2.DOAnchorPos(new Vector2(5.5f, 3.5f), 0.35f).SetEase(Ease.OutSine).OnPlay(() => { AudioPlayer.PlaySE(sfx[0]); }));
        sequence.Insert(0.55f, bottomButtons[5].DOFade(0, 0.25f).SetEase(Ease.OutCubic));
        RectTransform buttonsRect3 = bottomButtons[1].rectTransform;
        sequence.Insert(0.8f, buttonsRect3.DOAnchorPos(new Vector2(0.5f, 25), 0.1f).SetEase(Ease.OutExpo).OnPlay(() => { AudioPlayer.PlaySE(sfx[0]); }));
        sequence.Insert(0.9f, buttonsRect3.DOAnchorPos(new Vector2(0.5f, 1), 0.1f).SetEase(Ease.Linear));
        sequence.Insert(0.85f, bottomButtons[4].DOFade(0, 0.5f).SetEase(Ease.OutCubic));

        // Releases the lock that ClickSwitchEvent took.
        sequence.Play().OnComplete(() =>
        {
            lockUI = false;
        });

    }

    #region 異次元的道具
    void ShowFullPanel()
    {
        // Audio stops before the fade to black, and the unlock checks run only once the panel is
        // opaque.
        AudioPlayer.Stop();
        fullPanel.DOFade(1, 0.3f).SetEase(Ease.OutSine).SetAutoKill()
             .OnComplete(delegate { NewItemUnlockCheck(); })
             .Play();
    }

    void NewItemUnlockCheck()
    {
        // A non-empty brief means an unlock to show; otherwise the flow moves straight to the
        // stage check.
        if (itemBrief.text != string.Empty)//有強化/新角色/新道具
        {
            GameObject go = SickGod.GetSWF("StageClear_NewItem");
            tip = go.GetComponent<GAFMovieClip>();
            // lockUI stays set until frame 24 fires StopItemTip, which reveals the close button.
            tip.addTrigger(StopItemTip, 24);
            tip.gameObject.SetActive(true);

            Sequence sequence = DOTween.Sequence().SetAutoKill();
            float delay = 0.3f;
            RectTransform itemRect = item.rectTransform;
            sequence.Insert(delay, itemRect.DOScale(1f, 0.2f).SetEase(Ease.OutCubic).OnPlay(delegate { itemRect.gameObject.SetActive(true); }));
            sequence.Insert(delay, itemRect.DOAnchorPos(new Vector2(115, -195), 0.2f).From().SetEase(Ease.OutCubic));
            sequence.Insert(delay, item.DOFade(1f, 0.2f).SetEase(Ease.Linear));

            RectTransform briefRect = itemBrief.rectTransform;
            // The brief starts at zero scale and grows to half scale, fading in through From().
            briefRect.localScale = Vector2.zero;
            sequence.Insert(delay, briefRect.DOScale(0.5f, 0.2f).SetEase(Ease.OutCubic).OnPlay(delegate { briefRect.gameObject.SetActive(true); }));
            sequence.Insert(delay, briefRect.DOAnchorPos(new Vector2(-35, -270), 0.2f).From().SetEase(Ease.OutCubic));
            sequence.Insert(delay, itemBrief.DOFade(0, 0.2f).From().SetEase(Ease.Linear));

            sequence.Play();
            AudioPlayer.PlaySE(sfx[6]);
        }
        else
        {
            NewWorldUnlockCheck();
        }
    }

    void NewWorldUnlockCheck()
    {
        // Same pattern as the item tip: it is shown only when stageTip has text, and frame 14
        // stops it.
        if (stageTip.text != string.Empty)
        {
            GameObject go = SickGod.GetSWF("StageClear_NewStage");
            tip = go.GetComponent<GAFMovieClip>();
            tip.addTrigger(StopStageTip, 14);
            tip.gameObject.SetActive(true);

            Sequence sequence = DOTween.Sequence().SetAutoKill();
            RectTransform stageRect = stageTip.rectTransform;
            sequence.Insert(0, stageTip.DOFade(0, 0.3f).From().SetEase(Ease.Linear).OnPlay(delegate { stageRect.gameObject.SetActive(true); }));
            sequence.Insert(0, stageRect.DOAnchorPos(new Vector2(20, 65), 0.3f).From().SetEase(Ease.OutCubic));
            sequence.Play();
            AudioPlayer.PlaySE(sfx[6]);
        }
        else
        {
            SwitchScene();
        }
    }

    void SwitchScene()
    {
        //取消所有動畫效果
        DOTween.KillAll();

        // The PlayerPrefs flag defaults to 0 and is set to 1 before playback, so the movie plays
        // once per stored preferences.
        if (endingVideoCheck && PlayerPrefs.GetInt(GameConst.prefsEndingVideo, 0) == 0)
        {
            PlayerPrefs.SetInt(GameConst.prefsEndingVideo, 1);
            Handheld.PlayFullScreenMovie("Ending.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        }
        SceneSystem.SwitchScene("Stage");
    }

    void StopItemTip(GAFBaseClip obj)
    {
        // Clears the triggers so the stop runs once, then defers it with Invoke like BG_Loop.
        tip.removeAllTriggers();
        Invoke("StopItemTip", 0);
    }

    void StopItemTip()
    {
        // Stops on frame 25, one frame past the trigger, and releases the lock so the close button
        // works.
        tip.gotoAndStop(25);
        buttonItem.SetActive(true);
        lockUI = false;
    }

    void HideItemTip()
    {
        Sequence sequence = DOTween.Sequence().SetAutoKill();
        float timer = 0;
        RectTransform itemRect = item.rectTransform;
        sequence.Insert(timer, itemRect.DORotate(Vector3.back * 10, 0.2f, RotateMode.Fast).SetEase(Ease.OutCubic));
        sequence.Insert(timer, itemRect.DOAnchorPos(new Vector2(160, -150), 0.2f).SetEase(Ease.OutCubic));
        RectTransform briefRect = itemBrief.rectTransform;
        sequence.Insert(timer, briefRect.DOAnchorPos(new Vector2(-65, -305), 0.2f).SetEase(Ease.Linear));
        timer += 0.2f;

        float step = 0.15f;
        sequence.Insert(timer, itemRect.DOAnchorPos(new Vector2(25, -225), step).SetEase(Ease.OutCubic));
        sequence.Insert(timer, itemRect.DOScale(0, step).SetEase(Ease.OutCubic));
        sequence.Insert(timer, item.DOFade(0, step).SetEase(Ease.Linear));
        sequence.Insert(timer, briefRect.DOAnchorPos(new Vector2(-15, -245), step).SetEase(Ease.OutCubic));
        sequence.Insert(timer, briefRect.DOScale(0, step).SetEase(Ease.OutCubic));
        sequence.Insert(timer, itemBrief.DOFade(0, step).SetEase(Ease.Linear));

        sequence.Play().OnComplete(() =>
        {
            itemRect.gameObject.SetActive(false);
            briefRect.gameObject.SetActive(false);
            tip.gameObject.SetActive(false);
            // After the item tip hides, the stage tip check runs, so the order is always item,
            // then stage, then scene switch.
            NewWorldUnlockCheck();
        });
    }

    void StopStageTip(GAFBaseClip obj)
    {
        tip.removeAllTriggers();
        Invoke("StopStageTip", 0);
    }

    void StopStageTip()
    {
        // Stops one frame past the trigger at 14, then shows the close button and releases the
        // lock.
        tip.gotoAndStop(15);
        buttonNewStage.SetActive(true);
        lockUI = false;
    }

    void HideStageTip()
    {
        Sequence sequence = DOTween.Sequence().SetAutoKill();
        RectTransform stageRect = stageTip.rectTransform;
        sequence.Insert(0.1f, stageRect.DOScale(0.6f, 0.25f).SetEase(Ease.OutCubic));
        sequence.Insert(0.35f, stageRect.DOAnchorPos(new Vector2(-35, 85), 0.2f).SetEase(Ease.OutCubic));
        sequence.Insert(0.35f, stageRect.DOScale(0, 0.2f).SetEase(Ease.OutCubic));
        sequence.Insert(0.35f, stageTip.DOFade(0, 0.2f).SetEase(Ease.OutSine));
        sequence.Play()
             .OnComplete(delegate
             {
                 tip.gameObject.SetActive(false);
                 SwitchScene();//取消所有動畫效果，回關卡選擇畫面
             });
    }

    #endregion

    void ClickSwitchEvent(UGUIClickListener ev)
    {
        // lockUI is released again only when ShowBottomButtons finishes, so repeated clicks during
        // the rift are ignored.
        if (lockUI)
        {
            return;
        }

        lockUI = true;
        AudioPlayer.PlaySE(sfx[4]);
        buttonSwitch.gameObject.SetActive(false);
        result[0].gameObject.SetActive(false);

        Sequence sequence = DOTween.Sequence().SetAutoKill();
        RectTransform scoreRect = result[1].rectTransform;
        sequence.Insert(0, scoreRect.DOAnchorPos(new Vector2(150, -355), 0.3f));
        sequence.Insert(0, scoreRect.DOScale(.3f, 0.3f));
        sequence.Insert(0, scoreRect.DORotate(Vector3.forward * -3, 0.3f, RotateMode.FastBeyond360));
        // The ease is set on the sequence, so it shapes the combined move, shrink and tilt of the
        // score.
        sequence.Play().SetEase(Ease.OutSine);

        // The rift starts at once, running alongside the score shrink.
        ShowRift();
    }

    void ClickBottomBtnEvent(UGUIClickListener ev)
    {
        if (lockUI)
        {
            return;
        }
        lockUI = true;
        AudioPlayer.PlaySE(sfx[4]);

        // btnBack keeps lockUI set through the whole fade and unlock chain; the share buttons
        // release it right after starting the share.
        if (ev.name == "btnBack")//回關卡選擇
        {
            ShowFullPanel();
        }
        else//開啟分享
        {
            SocialCheck(ev.name);
            lockUI = false;
        }
    }

    void ClickTipWindowEvent(UGUIClickListener ev)
    {
        if (lockUI)
        {
            return;
        }
        lockUI = true;

        AudioPlayer.PlaySE(sfx[4]);
        // Both close buttons share this handler; the button name chooses which tip to hide.
        if (ev.name == "btnItemUnlock")
        {
            Debug.Log("HideItemTip");
            buttonItem.SetActive(false);
            HideItemTip();
        }
        else
        {
            Debug.Log("HideStageTip");
            buttonNewStage.SetActive(false);
            HideStageTip();
        }
        // Resumes the stopped tip clip so it plays on while the hide tween runs; the hide
        // completion then deactivates it.
        tip.play();
    }

    void SocialCheck(string btnName)
    {
        // Adds StageClearSocial to this GameObject the first time a share is requested and reuses
        // it afterward.
        StageClearSocial social = GetComponent<StageClearSocial>();
        if (social == null)
        {
            social = gameObject.AddComponent<StageClearSocial>();
        }

        string title = socialResult;
        string message = comment2.text;

        switch (btnName)
        {
            case "btnSocial1":
                // Stops and hides any result banner still showing from an earlier Facebook share.
                fbShareTip.DOKill();
                fbShareTip.rectTransform.DOKill();
                fbShareTip.gameObject.SetActive(false);
                social.FacebookFunc(CB_FBShare);
                break;
            case "btnSocial2":
                social.PlurkFunc(title, message);
                break;
            case "btnSocial3":
                social.LineFunc(title, message);
                break;
            default:
                break;
        }
    }

    void PlayPopupSFX(GAFBaseClip obj)
    {
        AudioPlayer.PlaySE(sfx[0]);
    }

    void CB_FBShare(bool successed)
    {
        // Sprite 0 is shown for success and sprite 1 for failure.
        fbShareTip.sprite = successed ? fbShareTipSprites[0] : fbShareTipSprites[1];
        fbShareTip.SetNativeSize();
        fbShareTip.DOKill();
        fbShareTip.rectTransform.DOKill();

        // The banner is reset to transparent, 50 units low, then fades in and rises to y 0 over
        // 0.3 s.
        fbShareTip.color = new Color(1, 1, 1, 0);
        fbShareTip.rectTransform.anchoredPosition = Vector2.down * 50;
        fbShareTip.gameObject.SetActive(true);

        fbShareTip.DOFade(1, 0.3f);
        fbShareTip.rectTransform.DOAnchorPosY(0, 0.3f);
        // Starting at 1 s, this moves to the position the banner already holds, so it serves as a
        // timer; the banner hides at about 1.1 s.
        fbShareTip.rectTransform.DOAnchorPosY(0, 0.1f).SetDelay(1.0f)
            .OnComplete(() =>
            {
                fbShareTip.DOKill();
                fbShareTip.rectTransform.DOKill();
                fbShareTip.gameObject.SetActive(false);
            });

        // Plays the new tweens on both the image and its RectTransform.
        fbShareTip.DOPlay();
        fbShareTip.rectTransform.DOPlay();
    }
}
