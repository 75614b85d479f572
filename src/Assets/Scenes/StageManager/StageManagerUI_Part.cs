/*
 * Groups the Inspector references of the stage-select UI by screen: basics, world screen, stage
 * screen with profile and introduction, item viewer and logo. Most classes only hold references.
 * Stage_Profile.Init and Stage_Introduction.Ready reset their parts to a pre-animation state.
 * Stage_ItemShow builds and plays the item viewer's DOTween intro and its fade-out, handing
 * control back through a callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

namespace StageManagerUI_Part {
    [Serializable]
    public class BasicPart {
        [Header ("標題")]
        public Image[] title;
        [Header ("副標題")]
        public Text subTitle;
        [Header ("背景")]
        public List<Image> bg;
        [Header ("太陽")]
        public Image[] sun;
        [Header ("返回鈕")]
        public Image back;
        [Header ("紅色色塊")]
        public GameObject redBlock;
        [Header ("葉子特效")]
        public GameObject leafFX;
        [Header ("黑幕")]
        public Image fullPanel;
    }
    [Serializable]
    public class WorldPart {
        [Header ("世界線畫面")]
        public CanvasGroup panel;
        [Header ("視窗")]
        public List<Window> window;
        [Header ("進度")]
        public CanvasGroup cgProgress;
        public Text textProgress;
        [Header ("關卡鎖")]
        public GameObject stageLock;
        public RectTransform lockImage;
        [Header ("小圓圈")]
        public List<Image> circle;
        [Header ("視窗提示")]
        public Text windowTip;
        [Header ("按鈕物件")]
        public GameObject[] buttons;
        public Image[] lockMask = new Image[3];
        [Header ("箭頭")]
        public RectTransform[] arrows = new RectTransform[2];
        [Serializable]
        public class Window {
            [Header ("視窗圖像")]
            public Image window;
            [Header ("遮罩圖像")]
            public Image mask;
        }
    }
    [Serializable]
    public class Stage_Basic {
        [Header ("關卡畫面")]
        public CanvasGroup panel;
        [Header ("關卡索引")]
        public Text stageNum;
        [Header ("開始傳教按鈕")]
        public Image btnPlay;
        [Header ("關卡欄位按鈕")]
        public GameObject btnStageClickBoard;
        [Header ("瀑布動畫")]
        public GameObject stageFX;
    }
    [Serializable]
    public class Stage_Profile {
        [Header ("根階層")]
        public RectTransform border;
        [Header ("信徒")]
        public Image believer;
        [Header ("信徒陰影")]
        public Shadow believerShadow;
        [Header ("預設信徒")]
        public Sprite defaultBeliever;
        [Header ("背景")]
        public Image background;
        [Header ("陰影")]
        public Image shadow;
        [Header ("尾巴")]
        public Image tail;
        /// <summary>
        /// Makes believer, background and tail white but fully transparent, and the shadow
        /// transparent black, since new Color() is all zero. It also puts the tail back at (90,
        /// -295).
        /// </summary>
        public void Init () {
            Color alphaPurity = new Color (1, 1, 1, 0);
            believer.color = alphaPurity;
            background.color = alphaPurity;
            tail.color = alphaPurity;
            shadow.color = new Color ();
            tail.rectTransform.anchoredPosition = new Vector2 (90, -295);
        }
    }
    [Serializable]
    public class Stage_Introduction {
        [Header ("關卡介紹畫面")]
        public CanvasGroup panel;
        [Header ("關卡名稱底圖")]
        public Image nameBlock;
        [Header ("關卡名稱文字")]
        public Text nameText;
        [Header ("關卡簡介底圖")]
        public Image briefBlock;
        [Header ("關卡簡介文字")]
        public Text briefText;
        [Header ("物品畫面")]
        public CanvasGroup itemCG;
        [Header ("物品")]
        public Image item;
        [Header ("物品原始圖像")]
        public Sprite defaultItem;
        [Header ("道具檢視按鈕")]
        public GameObject btnItemShow;
        /// <summary>
        /// Target positions for the name block, brief block and item group, in that order; Ready
        /// reads indices 0–2.
        /// </summary>
        [Header ("UI座標位置")]public Vector2[] introPos = new Vector2[]{ new Vector2(-135, 100), new Vector2(-105, -10), new Vector2(-150, -130) };
        /// <summary>
        /// Recentres the panel and places each part 70 units left of its target, hidden or
        /// transparent; e.g. the name block goes to (-205, 100).
        /// </summary>
        public void Ready()
        {
            panel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            Vector2 slideInOffset = Vector2.left * 70;
            nameBlock.gameObject.SetActive(false);
            nameBlock.rectTransform.anchoredPosition = introPos[0] + slideInOffset;
            nameBlock.color = Color.white;
            briefBlock.gameObject.SetActive(false);
            briefBlock.rectTransform.anchoredPosition = introPos[1] + slideInOffset;
            briefBlock.color = Color.white;
            itemCG.alpha = 0;
            itemCG.GetComponent<RectTransform>().anchoredPosition = introPos[2] + slideInOffset;
        }

    }
    [Serializable]
    public class Stage_ItemShow {
        public CanvasGroup cg;
        public Image bg, border, believer;
        public CanvasGroup focusLine;
        public Image balloon;
        public Text[] dialogue;
        public Image panel;
        public Text description;
        public Image slot, item;
        public Image btnClose;

        public Image imgClue;
        public Text textClue;
        /// <summary>
        /// dialo and dialogue need at least two entries each. textClue is filled before the
        /// animation because LaunchAnimationFX tests it to decide whether the clue plays.
        /// </summary>
        public void Launch(Sprite believerSprite,Sprite itemSprite,string[] dialo,string desc,string clue,Vector2 pos, TweenCallback act)
        {
            believer.sprite = believerSprite; believer.SetNativeSize();
            item.sprite = itemSprite; item.SetNativeSize();
            dialogue[0].text = dialo[0];
            dialogue[1].text = dialo[1];
            description.text = desc;
            textClue.text = clue;
            LaunchAnimationFX(pos, act);
        }
        /// <summary>
        /// 啟動動畫
        /// </summary>
        /// <param name="borderPos">信徒位置</param>
        /// <param name="act">動畫結束後進行的事件</param>
        private void LaunchAnimationFX(Vector2 borderPos, TweenCallback act)
        {
            // Tweens are inserted at absolute times. From() tweens run from the given value back
            // to the current one, so each part is reset before its tween is added.
            Sequence s = DOTween.Sequence().SetAutoKill(true);
            float time = 0;

            // At t = 0, the background fades in over 0.2 s, and the border fades in and slides
            // from borderPos to its own place over 0.3 s.
            s.Insert(time, bg.DOFade(0, 0.2f).From());

            s.Insert(time,border.DOFade(0, 0.3f).From().SetEase(Ease.Linear));

            s.Insert(time, border.rectTransform.DOAnchorPos(borderPos, 0.3f).From().SetEase(Ease.OutSine));

            time += 0.3f;

            RectTransform bRect = believer.rectTransform;
            // At t = 0.3, the believer turns on with sound 5 and grows to 1.2 in 0.1 s, then
            // settles to 1 by 0.6 s.
            bRect.localScale = Vector2.zero;
            believer.gameObject.SetActive(false);
            s.Insert(time, bRect.DOScale(1.2f, 0.1f).OnPlay(()=> { AudioPlayer.PlaySE(5); bRect.gameObject.SetActive(true); }));
            time += 0.1f;
            s.Insert(time,bRect.DOScale(1, 0.2f));

            // At t = 0.4, the focus line appears at full alpha, fades out while growing to 1.5,
            // and is switched off at 0.7 s.
            focusLine.alpha = 1;
            focusLine.gameObject.SetActive(false);
            focusLine.transform.localScale = Vector2.one;
            s.Insert(time, focusLine.DOFade(0, 0.3f).SetEase(Ease.Linear).OnPlay(()=> { focusLine.gameObject.SetActive(true); }).OnComplete(() => { focusLine.gameObject.SetActive(false); }));
            s.Insert(time, focusLine.transform.DOScale(Vector2.one * 1.5f, 0.3f).SetEase(Ease.OutSine));

            balloon.gameObject.SetActive(false);
            RectTransform balloonRect = balloon.rectTransform;
            // From 0.4 s the balloon rises 30 units into place, then squashes to 0.9 height and
            // back between 0.5 and 0.7 s.
            float pos = balloonRect.anchoredPosition.y - 30;
            s.Insert(time, balloonRect.DOAnchorPosY(pos, 0.1f).From().SetEase(Ease.OutSine).OnPlay(() => { balloon.gameObject.SetActive(true); }));
            time += 0.1f;
            s.Insert(time, balloonRect.DOScaleY(0.9f, 0.1f).SetEase(Ease.OutSine).SetLoops(2, LoopType.Yoyo));
            time += 0.2f;

            RectTransform pRect = panel.rectTransform;
            Vector2 panelPos = pRect.anchoredPosition;

            // At t = 0.7, the panel pops from zero with overshoot; its position is kept for the
            // slot and close button below.
            pRect.localScale = Vector2.zero;
            s.Insert(time, pRect.DOScale(1, 0.2f).SetEase(Ease.OutBack));

            imgClue.gameObject.SetActive(false);
            textClue.gameObject.SetActive(false);

            // With a clue, its image slides in from 50 units right at 0.7 s and its text 0.1 s
            // later. This stretches the whole intro from 0.95 s to 1.1 s.
            if (textClue.text != string.Empty)
            {
                RectTransform cRect = imgClue.rectTransform;
                float x = cRect.anchoredPosition.x + 50;

                s.Insert(time, cRect.DOAnchorPosX(x, 0.3f).From().SetEase(Ease.OutBack).OnPlay(()=> { imgClue.gameObject.SetActive(true); }));
                s.Insert(time, imgClue.DOFade(0, 0.3f).From());

                RectTransform tRect = textClue.rectTransform;
                float x2 = tRect.anchoredPosition.x + 50;
                s.Insert(time + 0.1f, tRect.DOAnchorPosX(x2, 0.3f).From().SetEase(Ease.OutBack).OnPlay(() => { textClue.gameObject.SetActive(true); }));
                s.Insert(time + 0.1f, textClue.DOFade(0, 0.3f).From());
            }

            // At t = 0.75, the slot and close button grow from zero while moving from the panel's
            // position to their own.
            time += 0.05f;

            RectTransform sRect = slot.rectTransform;
            sRect.localScale = Vector2.zero;
            s.Insert(time, sRect.DOScale(1, 0.2f).SetEase(Ease.OutBack));
            s.Insert(time, sRect.DOAnchorPos(panelPos, 0.2f).From().SetEase(Ease.OutBack));

            RectTransform closeRect = btnClose.rectTransform;
            closeRect.localScale = Vector2.zero;
            s.Insert(time, closeRect.DOScale(1, 0.2f).SetEase(Ease.OutBack));
            s.Insert(time, closeRect.DOAnchorPos(panelPos, 0.2f).From().SetEase(Ease.OutBack));

            // The group is switched on and made opaque at once; act runs after the last tween
            // ends.
            cg.gameObject.SetActive(true);
            cg.alpha = 1;
            s.OnComplete(act).Play();
        }
        /// <summary>
        /// 關閉物品檢視
        /// </summary>
        public void Close(TweenCallback act)
        {
            // Fades the whole viewer out in 0.2 s, then hides it and calls act, which must not be
            // null.
            cg.DOFade(0, 0.2f).SetAutoKill(true).OnComplete(() => { cg.gameObject.SetActive(false); act(); }).Play();
        }
    }
    [Serializable]
    public class StageLogo
    {
        public CanvasGroup cg;
        public RectTransform logo;
        public RectTransform[] border;
    }
}
