/*
 * Plays the story scene's presentation with DOTween sequences and hands each finished step back to
 * StoryManager. It does so through StoryProcessCheck, NewDialogueCompleted or NextAsideCheck, or
 * by clearing lockSkip, lockFork and lockAside. Init must run first: it stores the manager every
 * callback uses and hooks the click areas to the manager's handlers. Dialogue balloons circulate
 * between a pool (balloonSuspand) and the on-screen list (balloonActive), and the two background
 * images swap roles after each change.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using StoryManagerUIPart;
using UnityEngine;
using UnityEngine.UI;

public class StoryManagerUI : MonoBehaviour
{
    [Header("主要UI")]
    public MainUIPart main;

    [Header("對話")]
    public DialoguePart dialo;

    [Header("分歧")]
    public ForkPart fork;

    [Header("旁白")]
    public AsidePart aside;

    [Header("關卡牌")]
    public StageTip tip;

    private StoryManager manager;

    // ------------------------------------------
    // 初始化：顯示開場文字，設定點擊事件，開始劇情
    // ------------------------------------------
    public IEnumerator Init(StoryManager sender, string opening)
    {
        // The manager is stored before the listeners are hooked, since they point at this
        // manager's handlers.
        manager = sender;

        UGUIClickListener.Init(main.uiRoot.gameObject, manager.ClickBoardEvent);
        foreach (RectTransform rect in fork.forkBalloons)
        {
            UGUIClickListener.Init(rect.gameObject, manager.ClickForkEvent);
        }
        UGUIClickListener.Init(aside.asidePanel.gameObject, manager.ClickAsideEvent);
        UGUIClickListener.Init(main.skip, manager.ClickSkipEvent);

        // The black cover fades out from 0 to 0.5 s and the opening text fades in from 0.3 to 0.8
        // s, then holds. Text and aside panel fade out from 2.3 to 2.6 s, and the coroutine
        // resumes after that.
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        aside.asideText.text = opening;
        aside.asideText.color = new Color(1f, 1f, 1f, 0f);
        aside.asidePanel.gameObject.SetActive(true);
        seq.Insert(0.0f, main.fullPanel.DOFade(0f, 0.5f).SetEase(Ease.Linear));
        seq.Insert(0.3f, aside.asideText.DOFade(1f, 0.5f).SetEase(Ease.Linear));
        seq.Insert(2.3f, aside.asideText.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        seq.Insert(2.3f, aside.asidePanel.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        seq.Play();

        yield return seq.WaitForCompletion();

        main.fullPanel.gameObject.SetActive(false);
        aside.asidePanel.gameObject.SetActive(false);
        // Skip is unlocked only after the opening, and the story starts once both panels are
        // hidden.
        manager.lockSkip = false;
        manager.StoryProcessCheck();
    }

    // ------------------------------------------
    // 信徒登場
    // ------------------------------------------
    public void NewBeliever(Sprite spr)
    {
        main.believer.sprite = spr;
        main.believer.SetNativeSize();
        SickGod.SetImagePivotOffset(main.believer);
        // The believer starts transparent; over 0.5 s it fades in with sound 2 and rises from 50
        // units below, then the story continues.
        main.believer.color = new Color(1f, 1f, 1f, 0f);
        main.believer.gameObject.SetActive(true);

        RectTransform rect = main.believer.rectTransform;
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        seq.Insert(0f, main.believer.DOFade(1f, 0.5f).SetEase(Ease.Linear).OnPlay(() => AudioPlayer.PlaySE(2)));
        seq.Insert(0f, rect.DOAnchorPosY(rect.anchoredPosition.y - 50f, 0.5f).From().SetEase(Ease.OutBack));
        seq.OnComplete(manager.StoryProcessCheck).Play();
    }

    public void BelieverAnim()
    {
        // Loops forever between scale 1 and 1.05, taking 0.3 s each way.
        main.believer.rectTransform.DOScale(1.05f, 0.3f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo).Play();
    }

    // ------------------------------------------
    // 對話角色：同角色換表情，或舊角色退場後新角色進場
    // ------------------------------------------
    public void CharMoveIn(Sprite spr, bool firstSwitch)
    {
        SetCharacterSprite(spr);

        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        RectTransform charRect = dialo.imgChar.rectTransform;
        // On a first entrance, character and shadow start 100 units left with the character
        // transparent; they slide in over 0.2 s, the shadow 0.05 s later. Otherwise the same
        // character hops 10 units up and back in 0.08 s.
        if (firstSwitch)
        {
            charRect.anchoredPosition = dialo.charPos + Vector2.left * 100f;
            dialo.imgShadow.rectTransform.anchoredPosition = dialo.shadowPos + Vector2.left * 100f;
            dialo.imgChar.color = new Color(1f, 1f, 1f, 0f);
            seq.Insert(0f, charRect.DOAnchorPos(dialo.charPos, 0.2f).SetEase(Ease.OutCubic));
            seq.Insert(0f, dialo.imgChar.DOFade(1f, 0.2f).SetEase(Ease.Linear));
            seq.Insert(0.05f, dialo.imgShadow.rectTransform.DOAnchorPos(dialo.shadowPos, 0.2f).SetEase(Ease.OutCubic));
        }
        else
        {
            charRect.anchoredPosition = dialo.charPos;
            seq.Insert(0f, charRect.DOAnchorPos(dialo.charPos + Vector2.up * 10f, 0.04f).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo));
        }
        seq.Play();
    }

    public void CharMoveOut(Sprite spr, bool firstSwitch)
    {
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        // The outgoing character slides 100 units left and fades over 0.2 s; on a first switch
        // there is nothing to remove, so only the entrance plays.
        if (!firstSwitch)
        {
            seq.Insert(0f, dialo.imgChar.rectTransform.DOAnchorPos(dialo.charPos + Vector2.left * 100f, 0.2f).SetEase(Ease.InCubic));
            seq.Insert(0f, dialo.imgChar.DOFade(0f, 0.2f).SetEase(Ease.Linear));
            seq.Insert(0f, dialo.imgShadow.rectTransform.DOAnchorPos(dialo.shadowPos + Vector2.left * 100f, 0.2f).SetEase(Ease.InCubic));
        }
        // The newcomer always enters with the full first-switch animation.
        seq.OnComplete(() => CharMoveIn(spr, true)).Play();
    }

    private void SetCharacterSprite(Sprite spr)
    {
        dialo.imgChar.sprite = spr;
        // The shadow uses the same sprite, size and pivot offset as the character, so the two
        // always match.
        dialo.imgShadow.sprite = spr;
        dialo.imgChar.SetNativeSize();
        dialo.imgShadow.SetNativeSize();
        SickGod.SetImagePivotOffset(dialo.imgChar);
        SickGod.SetImagePivotOffset(dialo.imgShadow);
        dialo.imgChar.gameObject.SetActive(true);
        dialo.imgShadow.gameObject.SetActive(true);
    }

    // 第一位角色出場前，黃色區塊展開
    public void InitYellowBlocks()
    {
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        for (int i = 0; i < dialo.blocks.Count; i++)
        {
            RectTransform block = dialo.blocks[i];
            block.localScale = new Vector3(0f, 1f, 1f);
            block.gameObject.SetActive(true);
            // Each block grows from zero width 0.05 s after the previous one; with three blocks,
            // the last finishes at 0.3 s.
            seq.Insert(0.05f * i, block.DOScaleX(1f, 0.2f).SetEase(Ease.OutCubic));
        }
        seq.Play();
    }

    // ------------------------------------------
    // 新對話：舊的對話框往上移，最舊的回到倉庫，新的從倉庫重生
    // ------------------------------------------
    public void NewDialogueEvent(Sprite balloonSprite, string text, DialogueFX fx, Color color, float delaySec, bool autoNext)
    {
        Sequence seq = DOTween.Sequence().SetAutoKill(true);

        int count = dialo.balloonActive.Count;
        for (int i = 0; i < count; i++)
        {
            // Balloons move oldest first: balloon i goes to slot count − i. With three on screen
            // they go to slots 3, 2 and 1, leaving slot 0 for the new one.
            int place = count - i;
            dialo.balloonActive[i].Move(seq, dialo.balloonPos[place], place, delaySec);
        }

        // When every upper slot is full, the oldest is still animated to the last slot but returns
        // to the back of the pool. This keeps the active list at no more than balloonPos.Length −
        // 1.
        if (count == dialo.balloonPos.Length - 1)
        {
            DialogueBalloon oldest = dialo.balloonActive[0];
            dialo.balloonActive.RemoveAt(0);
            dialo.balloonSuspand.Add(oldest);
        }

        // The pool is taken from the front and refilled at the back, so it must hold at least one
        // balloon here.
        DialogueBalloon balloon = dialo.balloonSuspand[0];
        dialo.balloonSuspand.RemoveAt(0);
        dialo.balloonActive.Add(balloon);
        balloon.rect.gameObject.SetActive(true);
        balloon.Respawn(seq, dialo.balloonPos[0], balloonSprite, text, fx, color, delaySec);

        seq.OnComplete(() => manager.NewDialogueCompleted(autoNext)).Play();
    }

    // ------------------------------------------
    // 分歧選項
    // ------------------------------------------
    public void NewForkEvent(List<string> options)
    {
        fork.seqFork = DOTween.Sequence().SetAutoKill(true);

        // The panel darkens to 60% black over 0.3 s while balloons pop in 0.1 s apart, each with
        // sound 1. options needs at least as many entries as forkBalloons.
        fork.forkPanel.color = new Color(0f, 0f, 0f, 0f);
        fork.forkPanel.gameObject.SetActive(true);
        fork.seqFork.Insert(0f, fork.forkPanel.DOFade(0.6f, 0.3f).SetEase(Ease.Linear));

        for (int i = 0; i < fork.forkBalloons.Count; i++)
        {
            fork.forkTexts[i].text = options[i];
            fork.forkBalloons[i].localScale = Vector3.zero;
            fork.forkBalloons[i].gameObject.SetActive(true);
            fork.seqFork.Insert(0.1f * i, fork.forkBalloons[i].DOScale(1f, 0.3f).SetEase(Ease.OutBack).OnPlay(() => AudioPlayer.PlaySE(1)));
        }

        // lockFork is cleared only after every balloon has appeared.
        fork.seqFork.OnComplete(() => manager.lockFork = false).Play();
    }

    public void EndForkEvent(int index)
    {
        fork.seqFork = DOTween.Sequence().SetAutoKill(true);
        fork.seqFork.Insert(0f, fork.forkPanel.DOFade(0f, 0.3f).SetEase(Ease.Linear));

        for (int i = 0; i < fork.forkBalloons.Count; i++)
        {
            // The chosen balloon shrinks 0.15 s after the others, so it stays visible a moment
            // longer; the fork closes after 0.35 s.
            float delay = i == index ? 0.15f : 0f;
            fork.seqFork.Insert(delay, fork.forkBalloons[i].DOScale(0f, 0.2f).SetEase(Ease.InCubic));
        }

        fork.seqFork.OnComplete(() =>
        {
            fork.forkPanel.gameObject.SetActive(false);
            foreach (RectTransform rect in fork.forkBalloons)
            {
                rect.gameObject.SetActive(false);
            }
        }).Play();
    }

    // ------------------------------------------
    // 旁白
    // ------------------------------------------
    public void NewAside(Sprite spr)
    {
        aside.asidePanel.sprite = spr;
        aside.asidePanel.color = new Color(1f, 1f, 1f, 0f);
        aside.asideText.text = string.Empty;
        aside.asidePanel.gameObject.SetActive(true);

        // The text starts empty; after the 0.5 s fade-in, the manager decides what to show next.
        aside.asidePanel.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(manager.NextAsideCheck).Play();
    }

    public void NextAside(string content)
    {
        aside.seqAsideText = DOTween.Sequence().SetAutoKill(true);
        aside.seqAsideText.Insert(0f, aside.asideText.DOFade(0f, 0.2f).SetEase(Ease.Linear));
        // The new text is set only when the fade-in starts at 0.2 s, after the old text has faded
        // out; lockAside is released at 0.6 s.
        aside.seqAsideText.Insert(0.2f, aside.asideText.DOFade(1f, 0.4f).SetEase(Ease.Linear).OnPlay(() => aside.asideText.text = content));
        aside.seqAsideText.OnComplete(() => manager.lockAside = false).Play();
    }

    public void SwitchAsideBG(Sprite spr)
    {
        aside.seqAsideText = DOTween.Sequence().SetAutoKill(true);
        aside.seqAsideText.Insert(0f, aside.asideText.DOFade(0f, 0.2f).SetEase(Ease.Linear));
        // The panel dims to black by 0.3 s, the sprite is swapped while it is black, and it
        // returns to white by 0.6 s.
        aside.seqAsideText.Insert(0f, aside.asidePanel.DOColor(Color.black, 0.3f).SetEase(Ease.Linear).OnComplete(() => aside.asidePanel.sprite = spr));
        aside.seqAsideText.Insert(0.3f, aside.asidePanel.DOColor(Color.white, 0.3f).SetEase(Ease.Linear));
        aside.seqAsideText.OnComplete(manager.NextAsideCheck).Play();
    }

    public void EndAside()
    {
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        seq.Insert(0f, aside.asideText.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        seq.Insert(0f, aside.asidePanel.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        // The panel is hidden only after both fades end, and then the story continues.
        seq.OnComplete(() =>
        {
            aside.asidePanel.gameObject.SetActive(false);
            manager.StoryProcessCheck();
        }).Play();
    }

    // ------------------------------------------
    // 對話背景切換
    // ------------------------------------------
    public void SwitchBackground(string sprName)
    {
        Image current = main.background[0];
        // background[1] always holds the incoming image. After the fade the list is reversed, e.g.
        // [A, B] becomes [B, A], so index 0 is the one on screen again.
        Image next = main.background[1];
        next.sprite = SickGod.GetGameBG(sprName);
        next.color = new Color(1f, 1f, 1f, 0f);
        next.gameObject.SetActive(true);

        next.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(() =>
        {
            current.gameObject.SetActive(false);
            main.background.Reverse();
            manager.StoryProcessCheck();
        }).Play();
    }

    // ------------------------------------------
    // 劇情結束
    // ------------------------------------------
    public void Clear()
    {
        // Every active balloon is hidden and returned to the pool, then the active list is emptied
        // so the next dialogue starts from slot 0.
        foreach (DialogueBalloon balloon in dialo.balloonActive)
        {
            balloon.ReleaseTween();
            balloon.rect.gameObject.SetActive(false);
            dialo.balloonSuspand.Add(balloon);
        }
        dialo.balloonActive.Clear();
    }

    public IEnumerator GameReady()
    {
        // Character, shadow and blocks vanish over 0.3 s, then the background dims to gray until
        // 0.8 s, when the coroutine resumes.
        Sequence seq = DOTween.Sequence().SetAutoKill(true);
        seq.Insert(0f, dialo.imgChar.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        seq.Insert(0f, dialo.imgShadow.DOFade(0f, 0.3f).SetEase(Ease.Linear));
        foreach (RectTransform block in dialo.blocks)
        {
            seq.Insert(0f, block.DOScaleX(0f, 0.3f).SetEase(Ease.InCubic));
        }
        seq.Insert(0.3f, main.background[0].DOColor(Color.gray, 0.5f).SetEase(Ease.Linear));
        seq.Play();

        yield return seq.WaitForCompletion();
    }
}
