/*
 * Runs the question phase of the cat stage. Each round shows the cat and an intro effect, then
 * launches one speech balloon per string of the first CatOptions entry, each at a distinct random
 * position, with that entry's first string flagged as the sick option. A click on any balloon
 * locks further clicks and plays the flash, shake and mark effects, plus either the sick or the
 * fail effect. NextQuestionCheck then returns every active balloon to the idle pool. Only a sick
 * answer drops the current entry, and PreachCompleted ends the stage once no entries remain. Init
 * must run before GameStart so the click callback and manager are set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Random = UnityEngine.Random;

public class CatStageQuestion : MonoBehaviour
{
    [Header("氣泡框選項")]
    public OptionBallonController balloon;

    [Header("貓貓圖像")]
    public Image cat;
    public Image catIllusion;
    public Sprite[] catSprtes;
    public DOTweenAnimation[] scaleFX;

    [Header("背景幻影")]
    public Image bgIllusion;

    public Image[] mark;

    [Header("靈光乍現的特效")]
    public GameObject thinking;

    [Header("點擊選項的閃光特效")]
    public SpriteRenderer flash;

    [Header("有病選項特效")]
    public Image circle;
    public Image boom;
    public CanvasGroup focusLine;

    [Header("無病選項特效")]
    public Image bgShadow;

    [Header("選項文本")]
    public List<CatOptions> options = new List<CatOptions>();

    [Header("操作鎖定")]
    public bool lockBalloon;

    private CatStage manager;

    /// <summary>
    /// Index 1 tints the flash for a sick answer and index 0 for a normal sentence, so the array
    /// needs at least two colours.
    /// </summary>
    public Color[] colFlare = new Color[] { Color.black, Color.white };

    public void Init(CatStage stage, string bgName)
    {
        bgIllusion.sprite = SickGod.GetGameBG(bgName);
        manager = stage;
        // Registers OptionClickEvent on every balloon in the idle pool, so only balloons placed
        // there before this call respond to clicks.
        balloon.Init(OptionClickEvent);
    }

    // 開始遊戲:啟動傳教台詞的協程
    public void GameStart(CatStagePrologue prologue)
    {
        // The prologue component is destroyed at once, and unreferenced assets are freed before
        // the first question starts with no delay.
        DestroyImmediate(prologue);      // 刪除傳教功能器

        Resources.UnloadUnusedAssets();

        NextQuestionCheck(false, 0);
    }

    // 換下個題目:檢查有沒有作答病句(有、繼續下題;沒、返回primary scene)
    public void NextQuestionCheck(bool sickOption, float delay)
    {
        // Hides each active balloon and moves it back to the idle pool so GetSuspendBalloon has
        // enough balloons next round; index 0 is always taken because RemoveAt shifts the list.
        while (balloon.activePool.Count > 0)
        {
            StartCoroutine(balloon.activePool[0].Hide(true));
            balloon.suspendPool.Add(balloon.activePool[0]);
            balloon.activePool.RemoveAt(0);
        }

        if (sickOption)
        {
            // The current question is always index 0, so a sick pick discards it, while a wrong
            // pick leaves it to be asked again.
            options.RemoveAt(0);
            if (options.Count == 0)
            {
                manager.PreachCompleted();
                // The stage ends immediately, without waiting for the delay.
                return; // 選項數為0、已經換完全部病句、結束關卡
            }
        }

        StartCoroutine(ShowQuestion(delay));
    }

    private IEnumerator ShowQuestion(float delay)
    {
        if (delay > 0)
        { yield return new WaitForSeconds(delay); }

        // 換貓咪圖及問題
        AudioPlayer.PlaySE(0);
        cat.sprite = catSprtes[0];
        cat.SetNativeSize();
        QuestionFX();

        // Balloons start launching 0.26 s into the intro effect.
        yield return new WaitForSeconds(0.26f);
        int len = options[0].options.Count;

        // 產出隨機座標
        Random.InitState(System.Guid.NewGuid().GetHashCode());
        RectTransform[] rect = balloon.GetBalloonPos(len);

        // 換選項
        List<string> list = new List<string>();
        list.AddRange(options[0].options);

        // 隨機生抽選項座標
        string sickOption = list[0];
        int sickOptionID = Random.Range(0, list.Count);
        list.RemoveAt(0);
        list.Insert(sickOptionID, sickOption);

        // Balloons launch 0.05 s apart. The idle pool must hold at least len balloons, and
        // samplePos at least len positions.
        for (int i = 0; i < len; i++)
        {
            OptionBalloon option = balloon.GetSuspendBalloon();
            bool isSickOption = (i == sickOptionID);
            option.Launch(rect[i], list[i], isSickOption, 0);
            yield return new WaitForSeconds(0.05f);
        }
        lockBalloon = false;
    }

    public void OptionClickEvent(OptionBalloon option)
    {
        if (lockBalloon)
        { return; }

        lockBalloon = true;

        bool sickOption = option.data.sickOption;
        Vector3 pos = option.balloon.position;

        ShowFlareFX(sickOption, pos);
        AnswerFX(sickOption);
        PlayMarkFX(sickOption);

        if (sickOption)
        { ShowSickFX(pos); }
        else
        { ShowFailFX(); }

        // The 0.9 s delay lets the answer effects play before the old balloons vanish and the next
        // question appears.
        NextQuestionCheck(sickOption, 0.9f);
    }

    private void QuestionFX()
    {
        thinking.SetActive(true);

        // Both illusions start at full size and opacity, then grow and fade together. The
        // background copy takes 1 s and the cat copy 0.3 s, and both are hidden when the 1 s
        // sequence ends.
        Sequence questionFX = DOTween.Sequence().SetAutoKill(true);

        bgIllusion.transform.localScale = Vector3.one;
        bgIllusion.color = Color.white;
        bgIllusion.gameObject.SetActive(true);

        questionFX.Insert(0, bgIllusion.transform.DOScale(1.2f, 1)
            .SetEase(Ease.OutSine)
        );
        questionFX.Insert(0, bgIllusion.DOFade(0, 1)
            .SetEase(Ease.Linear)
        );

        catIllusion.transform.localScale = Vector3.one;
        catIllusion.color = Color.white;
        catIllusion.gameObject.SetActive(true);

        questionFX.Insert(0, catIllusion.transform.DOScale(1.15f, 0.3f)
            .SetEase(Ease.Linear)
        );
        questionFX.Insert(0, catIllusion.DOFade(0, 0.3f)
            .SetEase(Ease.Linear)
        );


        questionFX.Play().OnComplete(delegate
        {
            bgIllusion.gameObject.SetActive(false);
            catIllusion.gameObject.SetActive(false);
        });
    }

    private void AnswerFX(bool sickOption)
    {
        RectTransform parent = bgIllusion.rectTransform.parent.GetComponent<RectTransform>();
        // Shakes the parent of the background illusion toward the left by up to 30 units for 0.5 s
        // with 15 vibrations.
        parent.DOPunchAnchorPos(Vector2.left * 30, 0.5f, 15, 1)
            .SetAutoKill(true)
            .Play();

        // Sprite 0 is the question pose, 1 the reaction to a sick pick, and 2 the reaction to a
        // normal sentence.
        cat.sprite = sickOption ? catSprtes[1] : catSprtes[2];
        cat.SetNativeSize();

        scaleFX[0].DORestart(false);
        scaleFX[1].DORestart(false);

        if (sickOption)
        {
            AudioPlayer.PlaySE(1);
            flash.color = colFlare[1];
        }
        else
        {
            AudioPlayer.PlaySE(2);
            flash.color = colFlare[0];
        }
    }

    public void ShowFlareFX(bool sickAnswer, Vector3 pos)
    {
        flash.color = sickAnswer ? colFlare[1] : colFlare[0];
        flash.transform.position = pos;
        // Toggling the object off and on lets anything that starts when it is enabled play again,
        // even if the flash was still showing.
        flash.gameObject.SetActive(false);
        flash.gameObject.SetActive(true);
    }

    public void ShowSickFX(Vector3 pos)    // 病句"冒星星"時
    {
        // Circle, burst and focus lines are all centred on the clicked balloon.
        focusLine.transform.position = boom.transform.position = circle.transform.position = pos;
        circle.gameObject.SetActive(true);
        boom.gameObject.SetActive(true);
        focusLine.gameObject.SetActive(true);

        // Timeline: the circle grows from 0 to full size in 0.15 s and then fades to transparent
        // red by 0.3 s. The burst doubles and fades over 0.7 s. The focus lines fade while growing
        // to 1.5 from 0.15 s to 0.65 s. All three are hidden at 0.7 s.
        Sequence block = DOTween.Sequence().SetAutoKill(true);

        circle.color = Color.white;
        circle.rectTransform.localScale = Vector3.zero;
        Color col = new Color(1, 0, 0, 0);
        block.Insert(0, circle.rectTransform.DOScale(1, 0.15f)
            .SetEase(Ease.OutSine)
        );
        block.Insert(0.15f, circle.DOColor(col, 0.15f)
            .SetEase(Ease.Linear)
        );

        boom.color = Color.white;
        boom.rectTransform.localScale = Vector3.one;
        block.Insert(0, boom.rectTransform.DOScale(2, 0.7f)
            .SetEase(Ease.OutCirc)
        );
        block.Insert(0, boom.DOFade(0, 0.7f)
            .SetEase(Ease.InCirc)
        );

        focusLine.alpha = 1;
        focusLine.transform.localScale = Vector3.one;
        block.Insert(0.15f, focusLine.DOFade(0, 0.5f)
            .SetEase(Ease.Linear)
        );
        block.Insert(0.15f, focusLine.transform.DOScale(1.5f, 0.5f)
            .SetEase(Ease.OutSine)
        );

        block.OnComplete(delegate
        {
            circle.gameObject.SetActive(false);
            boom.gameObject.SetActive(false);
            focusLine.gameObject.SetActive(false);
        });

        block.Play();
    }

    public void ShowFailFX()               // 正常句時
    {
        bgShadow.color = Color.white;
        bgShadow.gameObject.SetActive(true);
        Sequence block = DOTween.Sequence().SetAutoKill(true);

        RectTransform rect = bgShadow.rectTransform;
        // The shadow starts flattened on Y and unfolds in 0.3 s, then fades over 0.43 s, ending at
        // 0.73 s.
        rect.localScale = new Vector3(1, 0, 1);
        block.Insert(0, rect.DOScaleY(1, 0.3f)
            .SetEase(Ease.Linear)
        );
        block.Insert(0.3f, bgShadow.DOFade(0, 0.43f)
            .SetEase(Ease.Linear)
        );
        block.Play().OnComplete(delegate
        {
            bgShadow.gameObject.SetActive(false);
        });
    }

    public void PlayMarkFX(bool sickOption)     // 貓貓在視窗四角表達感情
    {
        Sequence block = DOTween.Sequence().SetAutoKill(true);

        // Five yoyo loops run forward, back, forward, back, forward, so each tween ends at its
        // target value.
        TweenParams param = new TweenParams()
            .SetEase(Ease.Linear)
            .SetLoops(5, LoopType.Yoyo);

        if (sickOption)
        {
            // With 0.07 s per loop, mark 0 blinks for 0.35 s and ends opaque before being hidden.
            mark[0].gameObject.SetActive(true);
            mark[0].rectTransform.localScale = Vector3.one * 1f;
            mark[0].color = new Color(1, 1, 1, 0);

            block.Append(mark[0].DOFade(1, 0.07f)
                .SetAs(param)
            ).OnComplete(delegate
            {
                mark[0].gameObject.SetActive(false);
            });
        }
        else
        {
            // Mark 1 pulses from 0.7 to 1 for 0.4 s, waits 0.2 s, then fades over 0.35 s before
            // being hidden.
            mark[1].rectTransform.localScale = Vector3.one * 0.7f;
            mark[1].color = Color.white;
            mark[1].gameObject.SetActive(true);

            block.Append(mark[1].transform.DOScale(1, 0.08f)
                .SetAs(param)
            ).Append(mark[1].DOFade(0, 0.35f)
                .SetDelay(0.2f)
            ).OnComplete(delegate
            {
                mark[1].gameObject.SetActive(false);
            });
        }
        block.Play();
    }

    [Serializable]
    public class OptionBallonController
    {
        [Header("作用中的對話框選項")]
        public List<OptionBalloon> activePool = new List<OptionBalloon>();

        [Header("閒置中的對話框選項")]
        public List<OptionBalloon> suspendPool = new List<OptionBalloon>();

        [Header("選項座標樣本")]
        public List<RectTransform> samplePos = new List<RectTransform>();

        // 初始化:把每個在閒置池中的氣泡做初始化
        public void Init(Action<OptionBalloon> action)
        {
            int count = suspendPool.Count;
            for (int i = 0; i < count; i++)
            {
                suspendPool[i].SetClickCallback(action);
                suspendPool[i].Init();
            }
        }

        // 從閒置池中取得氣泡選項:目前待命狀態的下個來自"閒置池(suspendPool)"的氣泡
        public OptionBalloon GetSuspendBalloon()
        {
            // Always hands out the first idle balloon; an empty idle pool makes this index throw.
            OptionBalloon target = suspendPool[0];
            suspendPool.Remove(target);     // 把氣泡從閒置池提出來
            activePool.Add(target);         // 然後登記至啟動池

            return target;
        }

        // 開使關卡:取得數個不同的傳送位置
        public RectTransform[] GetBalloonPos(int count)
        {
            // Picks count distinct positions by removing each chosen one from a copy of samplePos,
            // so count must not exceed samplePos.Count.
            RectTransform[] newRect = new RectTransform[count];

            List<RectTransform> listRect = new List<RectTransform>();
            listRect.AddRange(samplePos);       // 生成和sample相同List

            for (int i = 0; i < count; i++)
            {
                int index = Random.Range(0, listRect.Count);  // 取隨機編號
                newRect[i] = listRect[index];                 // 採用，待命用
                listRect.RemoveAt(index);                     // 剔除避免重複
            }
            return newRect;     // 取出開始傳送時需要用到的獨立位置
        }
    }

    [Serializable]
    public class CatOptions
    {
        /// <summary>
        /// The first string is the sick sentence, and every other string is a normal one.
        /// </summary>
        public List<string> options = new List<string>();
    }
}
