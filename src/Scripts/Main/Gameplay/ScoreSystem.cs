/*
 * Tracks a stage's score, combo and faith points plus an optional countdown, and drives their UI
 * with DOTween animations. The manager calls Init, then GameReady to show the timer and faith
 * widgets, then TimerCheck to start the countdown. Each player choice goes through Calculate,
 * which updates the combo first, then the score using that combo, then faith. ScoreData holds the
 * shared counters, and FaithPart changes them directly. The timer bar tween and the per-frame text
 * countdown run side by side, and the tween's completion fires the manager's time-up callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScoreSystem : MonoBehaviour
{
    [Serializable]
    public class GameTimerPart
    {
        public Image uiGameTimerBar;
        public Text uiGameTimer;
        public float timer;
        private bool onTimerWork;
        private Tween tweenTimer;
        private Action evTimeup;

        public void Init(GameManager manager)
        {
            int gameTime = manager.stageData.gameTime;
            // Storing the callback lets TimeUP notify the manager without keeping a manager
            // reference.
            evTimeup = manager.TimeUP;
            timer = gameTime;
            uiGameTimer.text = gameTime + ".00s";
            uiGameTimerBar.transform.parent.gameObject.SetActive(true);
        }

        public void Launch(GameManager manager)
        {
            // The bar empties linearly from its current fill over timer seconds. Its completion,
            // not the text reaching zero, triggers TimeUP.
            tweenTimer = uiGameTimerBar.DOFillAmount(0f, timer).SetEase(Ease.Linear).OnComplete(TimeUP)
                .Play();
            onTimerWork = true;
        }

        private void TimeUP()
        {
            Stop();
            uiGameTimer.text = "0.00s";
            evTimeup();
        }

        public void Stop()
        {
            // Pausing freezes the bar, and clearing onTimerWork freezes the text in Calculate.
            tweenTimer.Pause();
            onTimerWork = false;
        }

        public void Calculate()
        {
            if (onTimerWork)
            {
                // MoveTowards never overshoots, so timer lands exactly on 0 and the equality check
                // below holds. For example, 0.01 with a deltaTime of 0.016 yields 0 rather than
                // -0.006.
                timer = Mathf.MoveTowards(timer, 0f, Time.deltaTime);
                uiGameTimer.text = string.Format("{0}s", timer.ToString("#0.00"));
                // Reaching zero only halts the text countdown. The time-up event still comes from
                // the bar tween.
                if (timer == 0f)
                {
                    onTimerWork = false;
                }
            }
        }
    }

    [Serializable]
    public class FaithPart
    {
        public List<Image> uiFaithPoint = new List<Image>();

        public List<Sprite> uiFaithSprite = new List<Sprite>();

        public void Init(ScoreData data)
        {
            // Activates the first faithPoint icons and their container. With zero points the
            // widget stays hidden.
            if (data.faithPoint != 0)
            {
                for (int i = 0; i < data.faithPoint; i++)
                {
                    uiFaithPoint[i].gameObject.SetActive(true);
                }
                uiFaithPoint[0].transform.parent.gameObject.SetActive(true);
            }
        }

        public void CalculateFaithPoint(bool sickOption, ScoreData data, GameManager manager)
        {
            // Faith is lost only on a non-sick choice in stages that have a faith maximum. The
            // decrement comes before indexing, so with 3 points the icon at index 2 switches to
            // the second sprite.
            if (manager.stageData.faithPointMax != 0 && !sickOption)
            {
                data.faithPoint--;
                uiFaithPoint[data.faithPoint].sprite = uiFaithSprite[1];
                if (data.faithPoint == 0)
                {
                    // When the last point is gone, the game ends with code 1.
                    manager.GameOver(1);
                }
            }
        }
    }

    [Serializable]
    public class ScoreData
    {
        public int sickTimesMax;

        public int sickTimes;

        public int score;

        public int combo;

        public int faithPoint;

        public int baseBonus = 500;

        public ScoreData(GameParameters stageData, int sickNumMax)
        {
            sickTimesMax = sickNumMax;
            // The clamp keeps at most three points, however large the stage maximum is.
            faithPoint = Mathf.Clamp(stageData.faithPointMax, 0, 3);
            SetBaseBonus(stageData);
        }

        /// <summary>
        /// Each enabled difficulty option raises the per-hit bonus. For example, gameTime 60,
        /// faithPointMax 3 and multiClick 2 give 500+200+500+1000 = 2200.
        /// </summary>
        private void SetBaseBonus(GameParameters param)
        {
            baseBonus = 500;
            if (param.gameTime > 0)
            {
                baseBonus += 200;
            }
            if (param.balloonResetTime > 0f)
            {
                baseBonus += 300;
            }
            if (param.faithPointMax > 0)
            {
                // A lower faith maximum earns more: a maximum of 1 adds 1500 and a maximum of 3
                // adds 500.
                baseBonus += (4 - param.faithPointMax) * 500;
            }
            if (param.balloonSwitchTime > 0f)
            {
                baseBonus += 500;
            }
            if (param.multiClick > 0)
            {
                baseBonus += param.multiClick * 500;
            }
            if (param.fakeThinkingAmount > 0)
            {
                baseBonus += param.fakeThinkingAmount * 1000;
            }
        }
    }

    [Serializable]
    public class ComboPart
    {
        public CanvasGroup uiComboCG;
        public Text uiComboText;
        public Image uiComboImage;
        private Sequence seqCombo;

        public void Init()
        {
            // The sequence is built once here, and Launch replays it with Restart.
            seqCombo = DOTween.Sequence();
            float popTime = 0.2f;
            // The pop lasts 0.2s and the drift 0.8s, so each popup runs about one second.
            float driftTime = 1f - popTime;
            RectTransform textRect = uiComboText.GetComponent<RectTransform>();
            Vector3 textEnd = textRect.anchoredPosition3D + Vector3.up * 10f;
            seqCombo.Insert(0f, textRect.DOScale(0.5f, popTime).SetEase(Ease.OutExpo)).Insert(popTime, textRect.DOAnchorPos3D(textEnd, driftTime).SetEase(Ease.Linear));
            RectTransform imageRect = uiComboImage.GetComponent<RectTransform>();
            Vector3 imageTop = imageRect.anchoredPosition3D + Vector3.up * 30f;
            Vector3 imageEnd = imageTop + Vector3.down * 10f;
            seqCombo.Insert(0f, imageRect.DOAnchorPos3D(imageTop, popTime).SetEase(Ease.OutQuart)).Insert(popTime, imageRect.DOAnchorPos(imageEnd, driftTime).SetEase(Ease.Linear));
            float fadeTime = 0.25f;
            // The fade starts at 0.55s (drift time minus fade time) and ends at 0.8s. Completion
            // hides the group.
            seqCombo.Insert(driftTime - fadeTime, uiComboCG.DOFade(0f, fadeTime).SetEase(Ease.OutCirc)).OnComplete(delegate
            {
                uiComboCG.gameObject.SetActive(false);
            });
        }

        public void Launch(int comboNum)
        {
            uiComboText.text = comboNum.ToString();
            // The group is reactivated before the restart because the sequence's completion
            // deactivates it.
            uiComboCG.gameObject.SetActive(true);
            seqCombo.Restart();
        }
    }

    [Header("[數據資料]")]
    public ScoreData data;

    [Header("[分數文字]")]
    public Text uiScore;

    [Header("[關卡計時器]")]
    public GameTimerPart gameTimer;

    [Header("[Combo機制]")]
    public ComboPart combo;

    [Header("[信仰值機制]")]
    public FaithPart faith;

    public int maxCombo;

    public int normalOptionCounter;

    public bool fullCombo = true;

    private IEnumerator runScore;

    private GameManager manager;

    private Sequence seq;

    /// <summary>
    /// This must run before GameReady, TimerCheck and Calculate, since they read manager and data.
    /// </summary>
    public void Init(GameManager gameManager, int sickTimesMax)
    {
        manager = gameManager;
        data = new ScoreData(manager.stageData, sickTimesMax);
        fullCombo = true;
        maxCombo = 0;
        combo.Init();
    }

    public void GameReady()
    {
        if (manager.stageData.gameTime > 0)
        {
            gameTimer.Init(manager);
        }
        if (data.faithPoint > 0)
        {
            faith.Init(data);
        }
    }

    public void TimerCheck()
    {
        if (manager.stageData.gameTime > 0)
        {
            gameTimer.Launch(manager);
        }
    }

    /// <summary>
    /// Runs every frame, but the countdown only moves after Launch sets the working flag.
    /// </summary>
    private void Update()
    {
        gameTimer.Calculate();
    }

    public void Stop()
    {
        gameTimer.Stop();
    }

    /// <summary>
    /// The order matters: scoring reads the combo that was just updated.
    /// </summary>
    public void Calculate(bool sickOption)
    {
        CalculateCombo(sickOption);
        CalculateScore(sickOption);
        faith.CalculateFaithPoint(sickOption, data, manager);
    }

    private void CalculateCombo(bool sickOption)
    {
        if (sickOption)
        {
            if (++data.combo > maxCombo)
            {
                maxCombo = data.combo;
            }
        }
        else
        {
            data.combo = 0;
            fullCombo = false;
            // Counts non-sick choices. Only the 15th triggers the collection check, so later
            // choices never trigger it again.
            if (++normalOptionCounter == 15 && Item_StoryMode.OnCollection(12))
            {
                Item_StoryMode.UnlockNewItem();
            }
        }
        // The popup shows only from combo 2 upward, so a reset to 0 shows nothing.
        if (data.combo >= 2)
        {
            combo.Launch(data.combo);
        }
    }

    private void CalculateScore(bool successed)
    {
        if (!successed)
        {
            return;
        }
        int addScore = data.baseBonus;
        int comboRate = 10;
        if (data.combo >= 2)
        {
            comboRate += data.combo;
        }
        float evaluationRate = 1f;
        switch (manager.evaluation)
        {
            case 1:
                evaluationRate = 1.2f;
                break;
            case 2:
                evaluationRate = 1.5f;
                break;
        }
        // The score added is floor(base × (10 + combo) × rate × 0.1). For example, base 500, combo
        // 3 and evaluation 2 give 500 × 13 × 1.5 × 0.1 = 975. A combo below 2 leaves the
        // multiplier at 1.
        addScore = Mathf.FloorToInt(addScore * comboRate * evaluationRate * 0.1f);
        // The running animation is stopped, and the new one starts from data.score before the
        // addition, so two counters never write the text at once.
        if (runScore != null)
        {
            StopCoroutine(runScore);
        }
        runScore = RunScore(data.score, addScore);
        data.score += addScore;
        StartCoroutine(runScore);
    }

    /// <summary>
    /// Steps the displayed score in 20 equal increments over about 0.5s, padded to seven digits.
    /// </summary>
    private IEnumerator RunScore(int oldScore, int addScore)
    {
        int loopTimes = 20;
        float duration = 0.5f;
        float delta = (float)addScore / loopTimes;
        float shownScore = oldScore;
        for (int i = 0; i < loopTimes; i++)
        {
            shownScore += delta;
            uiScore.text = Mathf.Round(shownScore).ToString().PadLeft(7, '0');
            yield return new WaitForSeconds(duration / loopTimes);
        }
        // Writes data.score rather than shownScore, so the final text matches the stored total
        // despite rounding.
        uiScore.text = data.score.ToString().PadLeft(7, '0');
    }
}
