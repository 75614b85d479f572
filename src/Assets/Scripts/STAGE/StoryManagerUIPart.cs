/*
 * Groups the inspector-assigned references for a story screen into serializable parts (main,
 * dialogue, fork, aside, stage tip, balloon) and adds DOTween animation to two of them. StageTip
 * builds and plays its own sequence that slides and fades the world image and stage number.
 * DialogueBalloon plays nothing itself: Respawn and Move only insert tweens into a Sequence the
 * caller owns, so the caller must play it. The only tween a balloon keeps is the looping vibrate
 * effect, which ReleaseTween stops, called by Move when a balloon fades out at ID 4.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace StoryManagerUIPart
{
    // ##############################################
    // UI Part
    // ##############################################
    [System.Serializable]
    public class MainUIPart
    {
        [Header("父層級物件")]
        public RectTransform canvasRoot;
        public RectTransform uiRoot;

        [Header("轉場圖像")]
        public Image fullPanel;

        [Header("背景圖像")]
        public List<Image> background;

        [Header("徽標")]
        public Image logo;

        [Header("信徒")]
        public Image believer;

        [Header("Skip")]
        public GameObject skip;
    }

    // ##############################################
    // Dialogue Part
    // ##############################################
    [System.Serializable]
    public class DialoguePart
    {
        [Header("對話角色與陰影")]
        public Image imgChar;
        public Image imgShadow;
        public Vector2 charPos;
        public Vector2 shadowPos;

        [Header("黃色區塊")]
        public List<RectTransform> blocks;

        [Header("對話框")]
        public List<DialogueBalloon> balloonActive;
        public List<DialogueBalloon> balloonSuspand;
        /// <summary>
        /// Five default anchored positions, indexes 0 to 4; Unity serialization replaces them with
        /// any values saved in the inspector.
        /// </summary>
        public Vector2[] balloonPos = { new Vector2(115f, -15f),
                                        new Vector2(145f, 155f),
                                        new Vector2(140f, 325f),
                                        new Vector2(80f,  500f),
                                        new Vector2(-15f,  600f) };

    }

    // ##############################################
    // 分歧 UI
    // ##############################################
    [System.Serializable]
    public class ForkPart
    {
        [Header("黑幕")]
        public Image forkPanel;

        [Header("選項對話框")]
        public List<RectTransform> forkBalloons;

        [Header("選項文字")]
        public List<Text> forkTexts;

        [Header("對話框圖像")]
        public List<Sprite> forkSprites;

        public Sequence seqFork;
    }

    // ##############################################
    // 旁白 UI
    // ##############################################
    [System.Serializable]
    public class AsidePart
    {
        [Header("旁白背景")]
        public Image asidePanel;

        [Header("旁白文字")]
        public Text asideText;

        [Header("補間動畫")]
        public Sequence seqAsideText;
    }

    // ##############################################
    // 關卡牌 UI
    // ##############################################
    [System.Serializable]
    public class StageTip
    {
        public RectTransform worldRect;
        public Image         world;
        public Text          stage;
    
        public void              ShowStageTip   (float delay, Sprite sprWorld, int stageID)
        {
            // SetAutoKill frees the sequence once it finishes, and no reference leaves this
            // method, so the animation cannot be stopped from outside.
            Sequence seq = DOTween.Sequence().SetAutoKill();
    
            // 顯示 StageTip + 字樣歸位
            worldRect.parent.gameObject.SetActive(true);
            // Starts 50 pixels above the target (y 400 to 350); DOFade only animates toward alpha
            // 1, so the fade-in shows only if the image's alpha was lowered beforehand.
            worldRect.anchoredPosition = new Vector2(-40f, 400f);
            world.sprite = sprWorld;
            world.SetNativeSize();
    
            // 世界圈 Pos + Alpha
            seq.Insert(delay, worldRect.DOAnchorPos (new Vector2(-40f, 350f), 0.5f).SetEase(Ease.OutSine));
            seq.Insert(delay, world.            DOFade      (1, 0.3f)         .SetEase(Ease.Linear));
    
            // 關卡數 Pos + Alpha
            stage.rectTransform.anchoredPosition = new Vector2(+135f, 330f);
            // For stageID 3 the label reads "#3".
            stage.text = string.Format("#{0}", stageID);
            // Starts 0.25 s after the world image: with delay 1 the world slides over 1.0–1.5 s
            // and fades over 1.0–1.3 s, while the number drops from y 330 to 285 over 1.25–1.75 s.
            seq.Insert(delay+0.25f, stage.rectTransform.DOAnchorPos(new Vector2(+135f, 285f), 0.5f).SetEase(Ease.OutSine));
            seq.Insert(delay+0.25f, stage.              DOFade      (1, 0.5f)                   .SetEase(Ease.OutSine));
    
            // 執行
            seq.Play();
        }
    }

    // ##############################################
    // 對話框控制
    // ##############################################
    [System.Serializable]
    public class DialogueBalloon
    {
        [Header("對話框父層級")]
        public RectTransform rect;

        [Header("對話框圖像")]
        public Image balloon;

        [Header("對話框文本")]
        public Text text;

        [Header("特殊效果")]
        public Tween tween;

        // ------------------------------------------
        // 物件重生
        // ------------------------------------------
        public void Respawn(Sequence seq, Vector2 pos, Sprite spr, string str, DialogueFX fx, Color col, float delaySec)
        {
            // 物件重生前置作業
            rect.anchoredPosition = pos + Vector2.down * 100f;              // 倉庫起始位置 100 Pixel (往下掉)
            // Moving to the last sibling draws this balloon over the others under the same parent,
            // so the newest one stays on top.
            rect.SetAsLastSibling();

            // 圖像
            balloon.sprite = spr;
            balloon.SetNativeSize();
            // Re-centres the image before the effect below may offset it again.
            balloon.rectTransform.anchoredPosition = Vector2.zero;

            // 文字
            text.text = str;
            // Exact colour equality: only pure white keeps scale 1 with text 20 pixels up; any
            // other colour scales the balloon to 1.1 and puts the text 5 pixels up.
            bool isWhite = col == Color.white;
            balloon.transform.localScale = isWhite ? Vector3.one : Vector3.one * 1.1f;

            // 不明原因往下減 5 Pixel 才是正常的感覺
            text.rectTransform.anchoredPosition = isWhite ? Vector2.up * 20f : Vector2.up * 5f;
            text.color = col;

            // 特殊效果
            CanvasGroup g;
            switch (fx)
            {
                // 振動效果需要額外制作
                case DialogueFX.Vibrate:
                    balloon.rectTransform.anchoredPosition = Vector2.left * 10f;
                    // Starts at x -10 and ping-pongs to +10 every 0.05 s without end; it runs
                    // outside seq, so it is stored in tween for ReleaseTween to kill.
                    tween = balloon.rectTransform.DOAnchorPos(Vector2.right * 10f, 0.05f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo).Play();
                    break;
            }

            // 共通的出現動畫
            g = rect.GetComponent<CanvasGroup>();
            g.alpha = 0f;
            // Entrance trace relative to pos: start 100 below, rise to 20 above by 0.3 s, drop to
            // 10 below by 0.45 s, settle on pos at 0.55 s; sound effect 1 plays when the fade
            // starts.
            seq.Insert(delaySec,        g   .DOFade(           1f, 0.3f).SetEase(Ease.Linear).OnPlay(() => AudioPlayer.PlaySE(1))); 
            seq.Insert(delaySec,        rect.DOAnchorPos(pos + Vector2.up * 20f, 0.3f).SetEase(Ease.OutSine));
            seq.Insert(0.3f + delaySec, rect.DOAnchorPos(pos + Vector2.down * 10f, 0.15f).SetEase(Ease.OutSine));
            seq.Insert(0.45f+ delaySec, rect.DOAnchorPos(pos,        0.1f).SetEase(Ease.Linear));
        }

        // ------------------------------------------
        // 物件移動
        // ------------------------------------------
        public void Move(Sequence seq, Vector2 pos, int balloonID, float delaySec)
        {
            // 置換到指定位置
            seq.Insert(delaySec, rect.DOAnchorPos(pos, 0.3f).SetEase(Ease.OutSine));

            // 修改該 Balloon 特性
            switch (balloonID)
            {
                // 第 2 句 Balloon (Active == 2) : Alpha
                case 2:
                    // Any balloonID other than 2, 3 or 4 only moves; these cases dim older
                    // balloons step by step to alpha 0.53, then 0.16, then 0.
                    seq.Insert(delaySec, rect.GetComponent<CanvasGroup>().DOFade(0.53f, 0.3f).SetEase(Ease.Linear));
                    break;

                // 第 3 句 Balloon (Active == 1) : Alpha
                case 3:
                    seq.Insert(delaySec, rect.GetComponent<CanvasGroup>().DOFade(0.16f, 0.3f).SetEase(Ease.Linear));
                    break;

                // 第 4 句 Balloon (Active == 0) : Kill
                case 4:
                    // Once fully transparent, ReleaseTween stops any vibrate loop and re-centres
                    // the image.
                    seq.Insert(delaySec, rect.GetComponent<CanvasGroup>().DOFade(     0f, 0.3f).SetEase(Ease.Linear).OnComplete(ReleaseTween));
                    break;
            }
        }

        // ------------------------------------------
        // 釋放特殊效果
        // ------------------------------------------
        public void ReleaseTween()
        {
            // Returns early when no effect runs, so repeated calls do nothing.
            if (tween == null)
                return;

            tween.Kill();
            tween = null;
            balloon.rectTransform.anchoredPosition = Vector2.zero;
        }
    }

}
