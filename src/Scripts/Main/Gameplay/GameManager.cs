/*
 * Runs one stage. Start reads the stage parameters, works out the balloon timeout and initialises
 * the sibling question, score, believer and UI components; GameStart starts the score timer and
 * requests the first question. OptionClicked either consumes a click on a multi-click or
 * fake-thinking balloon, or scores it, plays effects and calls GameProcessCheck, which queues the
 * next question or ends the stage. Coroutines for the next question and for the balloon,
 * evaluation and switch timers are kept in fields so they can be stopped. GameOver stops
 * everything and branches to the cleared or failed result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [Header("資料")]
    public GameParameters stageData;
    /// <summary>
    /// Seconds a question's balloons stay before BalloonTimer times them out; Start overwrites it
    /// only when the stage sets a positive reset time.
    /// </summary>
    public float balloonResetTime;



    [Header("UI")]
    public GamePlayUI ui;

    [Header("評價")]
    public int evaluation;

    [Header("遊戲流程")]
    public bool gameovered;

    [Header("鎖定點擊")]
    public bool UILock = true;
    public bool optionLock = true;

    BelieverSystem believerSys;
    QuestionSystem questionSys;
    ScoreSystem scoreSys;
    FlareSystem flareSys;
    CommentSystem commentSys;

    /// <summary>
    /// Running coroutines are kept so a later call can stop them before starting a replacement.
    /// </summary>
    IEnumerator nextQuestion = null;
    IEnumerator balloonTimer = null;
    IEnumerator evaluationTimer = null;
    IEnumerator switchTimer = null;

    private void Start()
    {
        SickGod.UnlockNewItemTip(null);

        InitBGM();

        stageData = SickGod.GetStageParam().gameParam;
        if (stageData.balloonResetTime > 0f)
        {
            float delay = 0f;
            // Example: a longest read time of 6 s adds 6 / 8 × 3 = 2.25 s; 10 s is capped at 8 and
            // adds 3 s; at 3 s or less nothing is added.
            if (StoryManager.maxReadTime > 3f)
            {
                //根據最長字串，0~8秒加延遲時間(0~3秒)
                delay = Mathf.Clamp(StoryManager.maxReadTime, 3f, 8f) / 8f * 3f;
            }
            balloonResetTime = stageData.balloonResetTime + delay;
        }

        ui = GetComponent<GamePlayUI>();
        believerSys = GetComponent<BelieverSystem>();
        questionSys = GetComponent<QuestionSystem>();
        scoreSys = GetComponent<ScoreSystem>();
        flareSys = GetComponent<FlareSystem>();
        commentSys = GetComponent<CommentSystem>();

        // questionSys must be initialised first, because ScoreSystem.Init takes the count of sick
        // options from its data.
        questionSys.Init(this);
        scoreSys.Init(this, questionSys.data.sickOptions.Count);

        Sprite[] believers = SickGod.GetGameBelievers();
        believerSys.Init(believers);
        // Needs at least one believer sprite; the first is handed to the UI.
        ui.Init(this, believers[0]);
    }

    void InitBGM()
    {
        StageWorld world = SickGod.GetStageWorld();
        if (world == StageWorld.Story1 && SickGod.GetStageID() == 10)
        {
            AudioPlayer.PlayBGM(2);
        }
        else if (world == StageWorld.Story2 && SickGod.GetStageID() == 9)
        {
            AudioPlayer.PlayBGM(3);
        }
        else
        {
            // Outside the two special stages, the track alternates by stage ID: stage 1 uses 0,
            // stage 2 uses 1 and stage 3 uses 0.
            int id = (SickGod.GetStageID() + 1) % 2;
            AudioPlayer.PlayBGM(id);
        }
    }

    public void GameStart()
    {
        scoreSys.TimerCheck();
        GetNextQuestion(0f);

        //解鎖新的道具教學
        StageWorld world = SickGod.GetStageWorld();
        switch (world)
        {
            case StageWorld.Story1:
            case StageWorld.Story2:
                // Only the story worlds receive new-item tips during play; D_Squad registers
                // nothing.
                Item_StoryMode.RegisterNewItemTipAction(UnlockNewItemTip);
                break;
            case StageWorld.D_Squad:
                break;
        }
    }

    /// <summary>
    /// tip needs at least two entries, since tip[1] is shown; only a three-entry tip is also passed
    /// on to SickGod.
    /// </summary>
    void UnlockNewItemTip(string[] tip)
    {
        AudioPlayer.PlaySE(6);
        NewItemMsg.Launch(tip[1]);
        Debug.Log("解鎖新道具");
        if (tip.Length == 3)
        {
            SickGod.UnlockNewItemTip(tip);
        }
    }

    #region 選擇項目
    public void OptionClicked(OptionBalloon option)
    {
        // Clicks are dropped while paused or locked. The lock is set at once, so a second click
        // isn't handled while this one is being processed.
        if (ui.OnPauseMenu() || optionLock) return;

        AllowOptionClick(false);
        // Multi-click and fake-thinking balloons consume the click without answering and unlock
        // clicks again. When a sick option's last hit or last fake text is used up, the evaluation
        // countdown starts from that moment.
        if (option.OnMultiClick())
        {
            AudioPlayer.PlaySE(8);
            option.MultiClick(stageData.multiClick);
            if (option.data.sickOption && option.multiClick == 0)
            {
                LaunchEvaluationTimer();
            }

            AllowOptionClick(true);
        }
        else if (option.OnFakeThinking())
        {
            AudioPlayer.PlaySE(9);
            option.RemoveFakeThinking();
            if (option.data.sickOption && option.data.fakeText.Count == 0)
            {
                LaunchEvaluationTimer();
            }

            AllowOptionClick(true);
        }
        else
        {
            //Stop related timer
            believerSys.RunTimeCircle(0f);

            OptionClickResult(option);
        }
    }

    /// <summary>
    /// Timers stop before scoring, so the balloon timeout and the switch loop can't act after the
    /// answer; ShowResultFX reads the combo that Calculate has just updated.
    /// </summary>
    void OptionClickResult(OptionBalloon option)
    {
        //停止遊戲計時
        StopInGameTimer();

        //更新分數
        scoreSys.Calculate(option.data.sickOption);
        believerSys.PlayScaleFX(option.data.sickOption);

        //產生閃光
        flareSys.ShowResultFX(scoreSys.data.combo, option.balloon.position, evaluation);

        //題目淡出隱藏
        questionSys.HideAllOptions(true);

        //結果直接綁每一個選項
        questionSys.ClickResult(option.data.sickOption);

        //背景震動
        ui.BGShakeFX();
        if (!option.data.sickOption)
        {
            //暗影
            ui.BGShadowFX();
        }

        // GameProcessCheck may end the game; a comment is rolled only while play continues.
        GameProcessCheck();
        if (!gameovered)
            CommentCheck(option.data.sickOption);
    }
    #endregion

    public void CommentCheck(bool sickOption)
    {
        // A new generator is seeded from a fresh GUID hash on each call. An rnd below 300 out of
        // 0–999 gives a 30% chance, and then one line from the matching list is picked at random.
        System.Random rd = new System.Random(Guid.NewGuid().GetHashCode());
        int rnd = rd.Next(0, 1000);

        if (sickOption)
        {
            int cnt = questionSys.data.sickSpeaking.Count;
            if (rnd < 300 && cnt > 0)
            {
                string cmd = questionSys.data.sickSpeaking[rd.Next(0, cnt)];
                commentSys.ShowComment(cmd);
            }
        }
        else
        {
            int cnt = questionSys.data.normalSpeaking.Count;
            if (rnd < 300 && cnt > 0)
            {
                string cmd = questionSys.data.normalSpeaking[rd.Next(0, cnt)];
                commentSys.ShowComment(cmd);
            }
        }
    }

    public void AllowOptionClick(bool active)
    {
        optionLock = !active;
    }

    #region 遊戲流程
    /// <summary>
    /// Runs after every answer or timeout. When no sick options remain the stage is cleared;
    /// otherwise the next question follows after 0.9 s.
    /// </summary>
    void GameProcessCheck()
    {
        if (gameovered)
            return;

        StopInGameTimer();

        //取得新題目，否則遊戲結束
        if (questionSys.data.sickOptions.Count == 0)
        {
            GameOver(0);
        }
        else
        {
            GetNextQuestion(0.9f);
        }
    }

    public void GetNextQuestion(float delay)
    {
        if (gameovered) return;

        // Stops a pending request, so only one delayed question waits at a time.
        if (nextQuestion != null)
            StopCoroutine(nextQuestion);

        nextQuestion = GetNextQuestionTimer(delay);
        StartCoroutine(nextQuestion);
    }

    IEnumerator GetNextQuestionTimer(float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        // Waits one extra 0.5 s if a comment banner is showing; it does not wait for the banner to
        // end.
        if (commentSys.OnComment())
        {
            yield return new WaitForSeconds(0.5f);
        }

        ui.ShowQuestionFX();
        believerSys.ShowOptionFX();

        questionSys.NextQuestion();
    }
    #endregion

    #region 計時器
    /// <summary>
    /// nextQuestion is left running, so a queued question still arrives.
    /// </summary>
    void StopInGameTimer()
    {
        if (evaluationTimer != null)
            StopCoroutine(evaluationTimer);

        if (balloonTimer != null)
            StopCoroutine(balloonTimer);

        if (switchTimer != null)
            StopCoroutine(switchTimer);
    }

    public void LaunchEvaluationTimer()
    {
        if (evaluationTimer != null)
            StopCoroutine(evaluationTimer);

        evaluationTimer = EvaluationTimer();
        StartCoroutine(evaluationTimer);
    }

    IEnumerator EvaluationTimer()
    {
        // Evaluation reads 2 during the first second, 1 during the second and 0 afterwards;
        // relaunching resets it to 2.
        evaluation = 2;
        while (evaluation > 0)
        {
            yield return new WaitForSeconds(1f);
            evaluation--;
        }
    }

    public void LaunchBalloonTimer()
    {
        balloonTimer = BalloonTimer(balloonResetTime);
        StartCoroutine(balloonTimer);
    }

    /// <summary>
    /// Timeout path: it clears the time circle, locks clicks, runs the sick-option check with false
    /// and hides all options, then goes through the same GameProcessCheck as a click.
    /// </summary>
    IEnumerator BalloonTimer(float timer)
    {
        believerSys.RunTimeCircle(timer);
        yield return new WaitForSeconds(timer);

        believerSys.RunTimeCircle(0f);
        AllowOptionClick(false);
        questionSys.data.SickOptionCheck(false);
        questionSys.HideAllOptions(false);

        GameProcessCheck();
    }
    
    public void LaunchSwitchTimer()
    {
        if (switchTimer != null)
            StopCoroutine(switchTimer);

        switchTimer = SwitchTimer(stageData.balloonSwitchTime);
        StartCoroutine(switchTimer);
    }

    /// <summary>
    /// Loops until stopped. With a switch time of 4 s, the balloon shakes at 3 s, switches at 4 s
    /// and then repeats, and each switch restarts the evaluation countdown.
    /// </summary>
    IEnumerator SwitchTimer(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time - 1f);
            questionSys.balloon.ShakeFX();

            yield return new WaitForSeconds(1f);
            questionSys.balloon.Switch();

            LaunchEvaluationTimer();
        }
    }

    public void TimeUP()
    {
        // Passes 2, which GameOver turns into failure ID 1.
        GameOver(2);
    }
    #endregion
    
    #region 遊戲結束
    public void GameOver(int gameoverID)
    {
        //Stop all routine and record score
        believerSys.RunTimeCircle(-1f);

        // The time-circle call above runs every time, but only the first call past this check ends
        // the game.
        if (gameovered) return;

        gameovered = true;
        AllowOptionClick(false);
        // Stops this component's coroutines, including any queued question. The failure coroutine
        // is started afterwards, so it keeps running.
        StopAllCoroutines();
        questionSys.StopAllCoroutines();
        scoreSys.Stop();

        questionSys.HideAllOptions(false);

        SickGod.KeepStageScreen();

        // ID 0 clears the stage; any other ID fails it with failedID = ID − 1.
        if (gameoverID == 0)
            StageCleared();
        else
            StartCoroutine(StageFailed(gameoverID - 1));
    }

    public bool IsGameOvered()
    {
        return gameovered;
    }

    void StageCleared()
    {
        //set score
        SickGod.SetScore(scoreSys.data.score);

        believerSys.ReadyExplosion();
        // The scene switches after 2.5 s, leaving time for the believer explosion set up just
        // before.
        ui.SwitchScene("Explosion", 2.5f);

        ItemCollectionCheck();
    }

    IEnumerator StageFailed(int failedID)
    {
        //wait a little longer to see that the believer was shocked
        if (Item_StoryMode.OnCollection(8))
            Item_StoryMode.UnlockNewItem();

        yield return new WaitForSeconds(1f);

        AudioPlayer.Stop();

        Sprite sprBeliever = believerSys.believer.sprite;
        string strFeedback = SickGod.GetStageParam().failedFeedback;

        // The failure screen is loaded through SickGod and receives the believer's current sprite,
        // the failure ID and the stage's feedback text.
        var go = SickGod.GetSWF("StageFailed");
        StageFailed fail = go.GetComponent<StageFailed>();
        fail.Launch(sprBeliever, failedID, strFeedback);
    }

    /// <summary>
    /// An else-if chain: only the first collection ID for which OnCollection returns true is
    /// examined, so later items' conditions are skipped in that case.
    /// </summary>
    void ItemCollectionCheck()
    {
        if (Item_StoryMode.OnCollection(1))
        {
            if (SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 10)
                Item_StoryMode.UnlockNewItem();
        }
        else if (Item_StoryMode.OnCollection(2))
        {
            if (SickGod.GetStageWorld() == StageWorld.Story1 && SickGod.GetStageID() == 4)
                Item_StoryMode.UnlockNewItem();
        }
        else if (Item_StoryMode.OnCollection(4))
        {
            // Unlocks only when the stage's best combo was exactly 2, not 2 or more.
            if (scoreSys.maxCombo == 2)
                Item_StoryMode.UnlockNewItem();
        }
        else if (Item_StoryMode.OnCollection(13))
        {
            if (SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 1)
                Item_StoryMode.UnlockNewItem();
        }
        else if (Item_StoryMode.OnCollection(16))
        {
            bool isStory2_10 = SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 10;
            bool is4MinSurvive = scoreSys.gameTimer.timer > stageData.gameTime - 240; //剩 4 分鐘以上, (gameTime:300)
            if (isStory2_10 && is4MinSurvive)
            {
                Item_StoryMode.UnlockNewItem();
            }
        }
        else if (Item_StoryMode.OnCollection(19))
        {
            bool isStory2_9 = SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 9;
            if (isStory2_9)
            {
                if (scoreSys.fullCombo) Item_StoryMode.UnlockNewItem();
            }
        }
    }
    #endregion
}
