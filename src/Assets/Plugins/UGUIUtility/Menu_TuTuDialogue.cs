/*
 * Runs a clickable character on the main menu that shows a speech balloon. Start builds two tween
 * sequences and wires the click handlers. Launch uses saved story progress and a once-a-day stamp
 * to decide whether an event line is pending. Each click then shows that event line, or a random
 * line chosen by the hour of day. The state field carries the pending event index from Launch to
 * the click handler, and lockUI blocks clicks while a balloon waits to be dismissed or the UI is
 * hidden.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Menu_TuTuDialogue : MonoBehaviour
{
    [Header("狀態")]
    public int state            = 0;
    public bool lockUI          = false;

    [Header("對話文本")]
    public List<string> beforeDraw;
    public List<string> morning;
    public List<string> noon;
    public List<string> evening;
    public List<string> normal;
    public List<string> eventDialogue;

    [Header("UI物件")]
    public GameObject root;
    public GameObject clickBoard;
    public CanvasGroup cgBalloon;
    public Text content;
    public Image eventTip;
    public Image btnClose;
    public Image btnLaunch;

    private Sequence seqEventDialogue;
    private Sequence seqNormalDialogue;

    private void Start()
    {
        cgBalloon.alpha = 0;
        root.SetActive(false);
        cgBalloon.gameObject.SetActive(false);

        // The normal balloon pops in over 0.3 s, stays up until 3 s, then fades over 0.2 s and
        // deactivates itself on completion.
        seqNormalDialogue = DOTween.Sequence();
        seqNormalDialogue.Insert(0.00f, cgBalloon.DOFade(1.0f, 0.3f).SetEase(Ease.Linear));
        seqNormalDialogue.Insert(0.00f, cgBalloon.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));
        seqNormalDialogue.Insert(3.00f, cgBalloon.DOFade(0.0f, 0.2f).SetEase(Ease.Linear));
        seqNormalDialogue.OnComplete(() => cgBalloon.gameObject.SetActive(false));

        // The event balloon only fades in and stays up until the close button fades it in
        // EventClickEvent.
        seqEventDialogue = DOTween.Sequence();
        seqEventDialogue.Insert(0.00f, cgBalloon.DOFade(1.0f, 0.3f).SetEase(Ease.Linear));
        seqEventDialogue.Insert(0.00f, cgBalloon.transform.DOScale(1.0f, 0.3f).SetEase(Ease.OutBack));

        UGUIClickListener.Init(clickBoard, TuTuClickEvent);
        // Both buttons share one handler, which tells them apart by GameObject name.
        UGUIClickListener.Init(btnLaunch.gameObject, EventClickEvent);
        UGUIClickListener.Init(btnClose.gameObject, EventClickEvent);
    }

    public void Launch()
    {
        SetEventState();

        // The tip shows only when SetEventState found an event to offer.
        if (state > -1)
        {
            eventTip.transform.localScale = Vector2.one * 0.85f;
            // This is an endless yoyo between 0.85 and 1.0 scale that runs until DOKill in
            // SetClickable or ShowEventDialogue.
            eventTip.transform.DOScale(1.00f, 0.3f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo).Play();
            eventTip.color = new Color(1, 1, 1, 0);
            eventTip.DOFade(1.0f, 0.5f).SetEase(Ease.OutSine).SetAutoKill(true).Play();
            eventTip.gameObject.SetActive(true);
        }

        SetClickable(true);
    }

    public void SetClickable(bool clickable)
    {
        root.SetActive(clickable);
        lockUI = !clickable;

        if(!clickable)
        {
            eventTip.transform.DOKill(false);
            eventTip.gameObject.SetActive(false);
            // Rewinding returns both balloons to their start values, so hiding the menu doesn't
            // leave one half-faded.
            seqNormalDialogue.Rewind(true);
            seqEventDialogue.Rewind(true);
        }
    }

    private void TuTuClickEvent(UGUIClickListener ev)
    {
        if (lockUI)
            return;

        AudioPlayer.PlaySE((int)Voice.Touch_P);

        // The buttons appear only with event dialogue, so a normal click hides any left over from
        // before.
        bool hasEvent = state > -1;
        btnLaunch.gameObject.SetActive(hasEvent);
        btnClose.gameObject.SetActive(hasEvent);

        if(hasEvent)
        {
            // Storing today's date means the next Launch on the same day matches the stamp and
            // offers no event.
            lockUI = true;
            string coolDownDate = DateTime.Now.Date.ToString("yyyy-MM-dd");
            PlayerPrefs.SetString(GameConst.prefsEventStamp, coolDownDate);
            ShowEventDialogue();
        }
        else
        {
            ShowNormalDialogue();
        }
    }

    private void EventClickEvent(UGUIClickListener ev)
    {
        AudioPlayer.PlaySE((int)Voice.Other_P);

        if (ev.name == btnLaunch.name)
        {
            // 統計
            AnalyticsSender.ShopStoreLinkEvent("MainMenu TuTu");

            // 前往商店網站
            Application.OpenURL("http://www.store.example/store.html");
        }
        else
        {
            btnClose.gameObject.SetActive(false);
            btnLaunch.gameObject.SetActive(false);

            // lockUI stays true until the fade ends, so clicks during the fade are ignored.
            cgBalloon.DOFade(0.0f, 0.2f).SetAutoKill(true).OnComplete(() => 
            {
                lockUI = false;
            }).Play();
        }
    }

    private void ShowEventDialogue()
    {
        eventTip.transform.DOKill(false);
        eventTip.gameObject.SetActive(false);

        // Clearing state after the read shows the event line once per Launch. eventDialogue needs
        // at least four entries, since state can reach 3.
        content.text = eventDialogue[state];
        state = -1;
        cgBalloon.transform.localScale = Vector3.one * 0.5f;
        cgBalloon.gameObject.SetActive(true);

        seqEventDialogue.Restart(true);
    }

    private void ShowNormalDialogue()
    {
        cgBalloon.transform.localScale = Vector3.one * 0.5f;
        content.text = GetDialogueAccordingToTime();
        cgBalloon.gameObject.SetActive(true);

        seqNormalDialogue.Restart(true);
    }

    private void SetEventState()
    {
        int[] storyProgress = SickGod.LoadStoryProgress();
        state = -1;

        // 檢查今日是否已觸發
        string coolDownDate = PlayerPrefs.GetString(GameConst.prefsEventStamp, "2016-10-01");
        // Only the date part is compared below, so any time of day on the stamped date counts as
        // already triggered.
        DateTime date = Convert.ToDateTime(coolDownDate);

        if (DateTime.Now.Date == date.Date)
        {
            return;
        }

        // The checks run from the furthest progress down and the first match wins. For example,
        // progress {10, 5} gives 2 because index 1 is checked before index 0, while {2, 0} leaves
        // -1.
        if (storyProgress[1] == 10)
        {
            state = 3;
        }
        else if (storyProgress[1] >= 3)
        {
            state = 2;
        }
        else if (storyProgress[0] == 10)
        {
            state = 1;
        }
        else if (storyProgress[0] >= 3)
        {
            state = 0;
        }
    }

    /// <summary>
    /// Hours outside the named periods (8–10, 13–16 and 19–23) fall through to the normal list.
    /// </summary>
    public string GetDialogueAccordingToTime()
    {
        List<string> pool = new List<string>();
        int hour = DateTime.Now.Hour;

        // 凌晨時段
        if (hour >= 0 && hour < 5)
        {
            pool.AddRange(beforeDraw);
        }
        // 早上時段
        else if (hour >= 5 && hour < 8)
        {
            pool.AddRange(morning);
        }
        // 中午時段
        else if (hour >= 11 && hour < 13)
        {
            pool.AddRange(noon);
        }
        // 晚上時段
        else if (hour >= 17 && hour < 19)
        {
            pool.AddRange(evening);

            if (Item_StoryMode.OnCollection(17))
                Item_StoryMode.UnlockNewItem();
        }
        
        else
        {
            pool.AddRange(normal);
        }
        
        // The integer overload of Random.Range excludes the upper bound, so the index is valid for
        // a non-empty pool. The list chosen for the current hour must not be empty.
        int randIndex = Random.Range(0, pool.Count);
        return pool[randIndex];
    }
}
