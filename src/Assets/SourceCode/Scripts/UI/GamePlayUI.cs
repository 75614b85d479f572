/*
 * Runs the gameplay scene's UI, from the opening animation and prologue through pausing and
 * leaving the scene. Init sets the sprites, picks and shows a start clip and registers
 * FullScreenFX on that clip's frame 65. FullScreenFX tells the ScoreSystem it is ready, fades out
 * the curtain and calls ShowPrologue. When the prologue ends it destroys the intro objects, calls
 * GameManager.GameStart and enables the pause button. lockMenu is the shared gate: it is true
 * until the prologue ends and again while paused, and PauseClickEvent and ContinuePlay toggle it
 * together with Time.timeScale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using GAFInternal.Core;
using DG.Tweening;

public class GamePlayUI : MonoBehaviour
{

    [Header("轉場布幕")]
    public Image fullPanel;

    [Header("背景圖像")]
    public Image background;
    public Image bgIllusion;
    public Image believerIllusion;
    public Image bgShadow;
    /// <summary>
    /// Built on the first ShowQuestionFX call and kept, so later calls restart the same sequence
    /// instead of building a new one.
    /// </summary>
    Sequence seqIllusion;

    [Header("暫停選單")]
    public Image btnMenu;
    /// <summary>
    /// Starts true so pause clicks are ignored until ShowPrologue finishes.
    /// </summary>
    public bool lockMenu = true;
    PauseMenu menu;

    [Header("遊戲開始的Flash")]
    public GAFMovieClip gameStart;

    [Header("信徒開場白")]
    public RectTransform prologueMain;
    public RectTransform prologueTop;
    public RectTransform prologueBottom;
    public Image prologueBeliever;
    public Image prologueMainMask;
    public Text prologueText;
    public string[] prologueTextArray;

    private GameManager manager;

    /// <summary>
    /// Both background images get the same sprite so the illusion copy lines up exactly over the
    /// real background.
    /// </summary>
    public void Init(GameManager sender, Sprite sprBeliever)
    {

        manager = sender;
        menu = GetComponent<PauseMenu>();
        menu.Init(this);

        background.sprite = bgIllusion.sprite = SickGod.GetGameBG();

        //信徒開場相關UI
        prologueBeliever.sprite = sprBeliever;
        prologueBeliever.SetNativeSize();

        SickGod.SetImagePivotOffset(prologueBeliever);

        believerIllusion.sprite = sprBeliever;
        believerIllusion.SetNativeSize();
        // Raises the illusion by half its own height; for a sprite 400 px tall this gives an
        // anchoredPosition of (0, 200).
        believerIllusion.rectTransform.anchoredPosition = Vector2.up * believerIllusion.rectTransform.sizeDelta.y * 0.5f;

        //開始flash
        string swfName = "GameStart_TUTU";
        // Only Story2 stage 8 uses the Cat clip and sound effect 1; every other stage uses TUTU
        // and sound effect 0.
        if (SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 8)
        {
            swfName = "GameStart_Cat";
        }

        GameObject swfObj = SickGod.GetSWF(swfName);
        gameStart = swfObj.GetComponent<GAFMovieClip>();
        // The rest of the intro depends on the clip reaching frame 65, which starts FullScreenFX.
        gameStart.addTrigger(FullScreenFX, 65);
        gameStart.gameObject.SetActive(true);

        // The pause button stays invisible until the prologue finishes and fades it in.
        btnMenu.color = new Color(1, 1, 1, 0);

        if (SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 8)
            AudioPlayer.PlaySE(1);
        else
            AudioPlayer.PlaySE(0);

    }

    private void FullScreenFX(GAFBaseClip obj)
    {

        // Expects a ScoreSystem to exist in the scene.
        ScoreSystem system = FindObjectOfType(typeof(ScoreSystem)) as ScoreSystem;
        system.GameReady();

        Sequence SQ = DOTween.Sequence().SetAutoKill();
        SQ.Append(fullPanel.DOFade(0, 0.2f).SetEase(Ease.OutSine));
        SQ.OnComplete(() =>
        {
            fullPanel.gameObject.SetActive(false);
            ShowPrologue();
        });
        SQ.Play();
    }

    public void ShowPrologue()
    {
        
        Sequence SQ = DOTween.Sequence().SetAutoKill();

        GameObject prologueObj = prologueMain.parent.gameObject;
        CanvasGroup cg01 = prologueMain.GetComponent<CanvasGroup>();
        // Each piece starts offset from where its tween ends: main moves from y -100 to -125, top
        // from 5 to -30, bottom from -175 to -205.
        prologueMain.anchoredPosition = new Vector2(5, -100);

        Image imgPrologueTop = prologueTop.GetComponent<Image>();
        imgPrologueTop.color = new Color(1, 1, 1, 0);
        prologueTop.anchoredPosition = new Vector2(225, 5);

        CanvasGroup cg02 = prologueBottom.GetComponent<CanvasGroup>();
        cg02.alpha = 0;
        prologueBottom.anchoredPosition = new Vector2(160, -175);

        // The int overload excludes the maximum, so any entry can be picked; the array needs at
        // least one entry.
        int randIndex = UnityEngine.Random.Range(0, prologueTextArray.Length);
        prologueText.text = prologueTextArray[randIndex];

        // Timeline: main enters at 0, top at 0.25, bottom at 0.5, exits start at 1.5, 1.6 and 1.7,
        // and the last fade ends at 2.0 s.
        float timepoint = 0;

        //主要妖靈信息入場
        SQ.Insert(timepoint, prologueMain.DOAnchorPos(new Vector2(5, -125), 0.2f).SetEase(Ease.OutSine).OnPlay(() =>
        {
            prologueObj.SetActive(true);
        }));

        SQ.Insert(timepoint, prologueMainMask.DOFade(0, 0.2f).SetEase(Ease.Linear));

        //布幕入場
        timepoint += 0.25f;
        SQ.Insert(timepoint, prologueTop.DOAnchorPos(new Vector2(225, -30), 0.2f).SetEase(Ease.OutSine));
        SQ.Insert(timepoint, imgPrologueTop.DOFade(1f, 0.2f).SetEase(Ease.Linear));

        //下方信息條入場
        timepoint += 0.25f;
        SQ.Insert(timepoint, prologueBottom.DOAnchorPos(new Vector2(160, -205), 0.2f).SetEase(Ease.OutSine));
        SQ.Insert(timepoint, cg02.DOFade(1f, 0.2f).SetEase(Ease.Linear));

        //出場
        timepoint += 1f;
        SQ.Insert(timepoint, cg01.DOFade(0, 0.3f).SetEase(Ease.OutSine));
        SQ.Insert(timepoint, prologueMainMask.DOFade(1f, 0.1f).SetEase(Ease.Linear));

        timepoint += 0.1f;
        SQ.Insert(timepoint, imgPrologueTop.DOFade(0, 0.3f).SetEase(Ease.OutSine));

        timepoint += 0.1f;
        SQ.Insert(timepoint, cg02.DOFade(0, 0.3f).SetEase(Ease.OutSine));

        SQ.OnComplete(() =>
        {            
            // The intro clip and prologue objects are destroyed before UnloadUnusedAssets runs, so
            // their assets can be released before play starts.
            DestroyImmediate(gameStart.gameObject);
            DestroyImmediate(prologueObj);
            Resources.UnloadUnusedAssets();

            GameManager gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
            gameManager.GameStart();

            lockMenu = false;

            btnMenu.DOFade(1, 0.5f).SetEase(Ease.OutSine).SetAutoKill().OnComplete(() =>
            {
                // The click listener is attached only after the fade-in, so early taps do nothing.
                UGUIClickListener.Init(btnMenu.gameObject, PauseClickEvent);
            }).Play();
        });
        SQ.Play();
    }

    public void ShowQuestionFX()
    {
        if (seqIllusion == null)
        {
            //底圖放大泛白消失
            seqIllusion = DOTween.Sequence();
            seqIllusion.OnPlay(() =>
            {
                bgIllusion.gameObject.SetActive(true);
                believerIllusion.gameObject.SetActive(true);
            });

            // Resets the image to full size and opaque white, the state the tweens start from. The
            // background grows to 1.2x while fading over 1.6 s.
            bgIllusion.transform.localScale = Vector3.one;
            bgIllusion.color = Color.white;
            bgIllusion.gameObject.SetActive(true);

            seqIllusion.Insert(0, bgIllusion.transform.DOScale(1.2f, 1.6f).SetEase(Ease.OutSine));
            seqIllusion.Insert(0, bgIllusion.DOFade(0, 1.6f).SetEase(Ease.Linear));

            //信徒閃魂特效
            believerIllusion.transform.localScale = Vector3.one;
            believerIllusion.color = Color.white;
            believerIllusion.gameObject.SetActive(true);

            // The believer flash is shorter: 1.15x and fully faded by 0.43 s.
            seqIllusion.Insert(0, believerIllusion.transform.DOScale(1.15f, 0.43f).SetEase(Ease.OutSine));
            seqIllusion.Insert(0, believerIllusion.DOFade(0f, 0.43f).SetEase(Ease.Linear));

            seqIllusion.OnComplete(() =>
            {
                bgIllusion.gameObject.SetActive(false);
                believerIllusion.gameObject.SetActive(false);
            });
        }

        seqIllusion.Restart();
    }

    public void BGShakeFX()
    {
        RectTransform rectT = background.rectTransform;
        Vector2 shakeVector = Vector2.left * 30;
        // Pushes the background 30 px to the left, vibrating 15 times over 0.5 s before it settles
        // back at its start position.
        rectT.DOPunchAnchorPos(shakeVector, 0.5f, 15, 1).SetAutoKill().Play();
    }

    public void BGShadowFX()
    {
        bgShadow.color = Color.white;
        bgShadow.gameObject.SetActive(true);

        Sequence SQ = DOTween.Sequence().SetAutoKill();
        RectTransform rectT = bgShadow.rectTransform;
        // Starts flat and grows to full height in 0.3 s, then fades over 0.43 s, so it is hidden
        // at 0.73 s.
        rectT.localScale = new Vector3(1, 0, 1);

        SQ.Insert(0, rectT.DOScaleY(1, 0.3f).SetEase(Ease.Linear));
        SQ.Insert(0.3f, bgShadow.DOFade(0, 0.43f).SetEase(Ease.Linear));

        SQ.OnComplete(() =>
        {
            bgShadow.gameObject.SetActive(false);
        });
        SQ.Play();
    }

    public void EndGamePlay()
    {
        Sequence SQ = DOTween.Sequence().SetAutoKill();
        fullPanel.color = Color.black;
        fullPanel.gameObject.SetActive(true);

        SQ.Append(fullPanel.DOFade(1, 0.5f).SetEase(Ease.OutSine));
        SQ.OnComplete(() =>
        {
            // Stops every running tween, including seqIllusion, before the scene changes.
            DOTween.KillAll();
            SceneSystem.SwitchScene("Stage");
        });
        SQ.Play();
    }

    public void PauseClickEvent(UGUIClickListener ev)
    {
        // Clicks are ignored after game over, before the prologue ends, or while the menu is
        // already open.
        if (manager.IsGameOvered())
            return;

        if (lockMenu)
            return;

        lockMenu = true;

        Time.timeScale = 0;

        AudioPlayer.PlaySE(2);

        // Time.timeScale is 0 at this point, so the sequence must run on unscaled time or it would
        // never advance.
        Sequence SQ = DOTween.Sequence().SetAutoKill().SetUpdate(true);

        Color colorMid = new Color(0.35f, 0.35f, 0.35f);
        // Instant colour changes make a flash: dark grey at 0, white at 0.1. The 0.2 insert holds
        // the sequence until 0.2 s, so the menu opens after the flash.
        SQ.Insert(0, btnMenu.DOColor(colorMid, 0f));
        SQ.Insert(0.1f, btnMenu.DOColor(Color.white, 0f));
        SQ.Insert(0.2f, btnMenu.DOColor(Color.white, 0f));

        SQ.OnComplete(() =>
        {
            // Music is lowered while paused; ContinuePlay puts it back to 0.35.
            AudioPlayer.SetVolume(0.15f);
            menu.Open();
        });
        SQ.Play();
    }

    public void SwitchScene(string sceneName, float fadetime)
    {
        // new Color() is transparent black, so the panel fades from clear to opaque black. It uses
        // unscaled time so it runs from the paused menu.
        fullPanel.color = new Color();
        fullPanel.gameObject.SetActive(true);

        fullPanel.DOFade(1, fadetime).SetEase(Ease.Linear).SetAutoKill().SetUpdate(true).OnComplete(() =>
        {
            DOTween.KillAll();
            // Resets the time scale so the next scene is not frozen.
            Time.timeScale = 1;
            SceneSystem.SwitchScene(sceneName);
        }).Play();
    }

    public void ContinuePlay()
    {
        // Undoes what PauseClickEvent set: the lock, the time scale and the volume.
        lockMenu = false;
        Time.timeScale = 1;
        AudioPlayer.SetVolume(0.35f);
    }

    public bool OnPauseMenu()
    {
        // Also returns true before the prologue finishes, so it reports the lock rather than only
        // whether the menu is open.
        return lockMenu;
    }
}
