/*
 * Plays the first part of an explosion cutscene as chained DOTween sequences. Launch adds a window
 * prefab chosen by stage, then ShowTextFX fades and flies in text, flashes a red line and the
 * background, and on completion calls ShowBigTextFX. That method scales in two big text images,
 * starts their endless shake loops, runs the focus line and black panel fades, and finishes by
 * calling NextStep. NextStep stops the loops kept in seqBigText and passes this object to
 * ExplosionManager.ReadyStep2.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExplosionPart1 : MonoBehaviour {
    [Header("黑色布幕")]
    public Image blackPanel;
    [Header("文字群")]
    public MaskableGraphic[] texts;
    [Header("閃爍紅線")]
    public Image redline;
    [Header("背景圖與遮罩")]
    public Image[] bg;
    [Header("視窗動畫")]
    public GameObject enterClip;
    [Header("信仰爆裂大字")]
    public Image[] bigText;
    [Header("兔兔入場動畫")]
    public GameObject TuTu;
    [Header("集中線")]
    public CanvasGroup focusLine;

    /// <summary>
    /// Both shake sequences loop with -1 (forever), so they are kept here for NextStep to kill
    /// before the scene moves on.
    /// </summary>
    Sequence[] seqBigText = new Sequence[2]; //信仰爆裂大字動畫在進入下一場景前要結束


    public void Launch(Image believer) {
        string windowName = "Window_TUTU"; //緊張兔的動畫
        // Only stage 8 of Story2 gets the cat window; every other stage keeps the default name.
        if ( SickGod.GetStageWorld() == StageWorld.Story2 && SickGod.GetStageID() == 8 ) { //貓咪的緊張動畫
            windowName = "Window_Cat";
        }

        // The path is the explosion resource prefix plus the window name. The instance is parented
        // here at unit scale and is set active only when the text effect completes.
        enterClip = Instantiate(Resources.Load<GameObject>( GameConst.resoExplosion+windowName ));
        enterClip.transform.SetParent(transform);
        enterClip.transform.localScale = Vector3.one;

        ShowTextFX(believer);
    }


    private void ShowTextFX(Image believer) {
        List<RectTransform> rect = new List<RectTransform>();
        List<Vector2> vec2 = new List<Vector2>();

        //代入每個字的位置
        List<string> str = SickGod.GetSickTextGroup();
        // Indices 0-4 get strings from the text group, which needs at least five entries when not
        // null. Indices 5-9 are the flying pieces, whose current positions are saved as their
        // targets. All ten start fully transparent.
        for ( int t=0;t<10;t++ ) {
            if ( t<5 ) {
                if ( str!=null ) {
                    texts[t].GetComponent<Text>().text = str[t];
                }
            } else {
                //收集特定物件的位置資訊，讓它可以往外飛
                rect.Add( texts[t].rectTransform );
                vec2.Add( texts[t].rectTransform.anchoredPosition );
            }

            Color c = texts[t].color;
            texts[t].color = new Color( c.r, c.g, c.b, 0 ); //先將文字透明
        }

        texts[0].transform.parent.gameObject.SetActive( true );

        Sequence mySequence = DOTween.Sequence();
        mySequence.SetAutoKill( true );

        float timeAddup = 0.2f;
        float pos_move = 50;

        // Each flying piece is pushed 50 units off its saved spot (rect[0] to the left, and so
        // on), so the DOAnchorPos below moves it back home.
        rect[0].anchoredPosition += Vector2.left * pos_move;
        rect[1].anchoredPosition += Vector2.right * pos_move;
        rect[2].anchoredPosition += Vector2.down * pos_move;
        rect[3].anchoredPosition += Vector2.right * pos_move;
        rect[4].anchoredPosition += Vector2.up * pos_move;

        // Pair t starts at 0.2 + 0.1t. Its main text fades in then and its flying piece 0.05
        // later, so pair 4 starts at 0.6 and 0.65 and lands at 1.55. The loop leaves timeAddup at
        // 0.7, and the hold below makes it 1.6.
        for ( int t = 0; t < 5; t++ ) {
            //一畫↓+↑
            mySequence.Insert( timeAddup, texts[t].DOFade( 1, 0.3f ).SetEase( Ease.Linear ) );
            timeAddup += 0.05f;
            mySequence.Insert( timeAddup, texts[t+5].DOFade( 1, 0.3f ).SetEase( Ease.Linear ) );
            mySequence.Insert( timeAddup, rect[t].DOAnchorPos( vec2[t], 0.9f ).SetEase( Ease.OutCirc ) );
            timeAddup += 0.05f;
        }
        //文字飛翔結束，維持表情一陣子
        timeAddup += 0.9f;

        RectTransform rectLine = redline.rectTransform;
        // The line starts tilted -15 degrees and swings to 20 while widening. It is only shown
        // once that tween plays.
        rectLine.localEulerAngles = Vector3.forward * -15;
        mySequence.Insert( timeAddup, rectLine.DORotate( Vector3.forward*20, 0.25f ).SetEase( Ease.OutSine ).OnPlay( delegate{
                AudioPlayer.PlaySE( 2 );
                rectLine.gameObject.SetActive( true );
            } ) );
        mySequence.Insert( timeAddup, rectLine.DOSizeDelta( new Vector2(1000,35), 0.25f ).SetEase( Ease.OutSine ) );
        // Eight zero-length fades, 0.025 apart, alternate alpha 0,1,0,1… and end on 1 (t = 7).
        for ( int t = 0; t < 8; t++ ) {
            timeAddup += 0.025f;
            float alpha = t%2;
            mySequence.Insert( timeAddup, redline.DOFade( alpha, 0 ) ); //紅線來回閃爍
        }

        timeAddup += 0.05f;
        // On play this swaps the red line for the background and turns the believer image black.
        mySequence.Insert( timeAddup, bg[0].DOFade( 1, 0.05f ).OnPlay( delegate{
                bg[0].gameObject.SetActive( true );
                redline.gameObject.SetActive( false );
                believer.color = Color.black;
            } ) );

        // bg[1] gets the same eight-step flicker and also ends opaque.
        for ( int t = 0; t < 8; t++ ) {
            timeAddup += 0.025f;
            float alpha = t%2;
            mySequence.Insert( timeAddup, bg[1].DOFade( alpha, 0 ) );
        }
        // After these destroys, texts[0]'s parent and redline no longer exist, so ShowTextFX
        // cannot run again on this instance.
        mySequence.OnComplete( delegate{
            DestroyImmediate( texts[0].transform.parent.gameObject );
            DestroyImmediate( redline.gameObject );
            AudioPlayer.PlaySE( 3 );
            enterClip.SetActive( true );
        ShowBigTextFX(); //進入信仰爆裂大字的動畫
        } );
        mySequence.Play();
    }

    private void ShowBigTextFX() {
        RectTransform rect1 = bigText[0].rectTransform;
        Vector2 v1 = rect1.anchoredPosition;

        // Each loop moves the image through two offsets and back to v1 in 0.15 s, then restarts.
        // Sound 4 plays when the sequence starts.
        seqBigText[0] = DOTween.Sequence().SetLoops( -1, LoopType.Restart )
            .OnPlay( delegate {
                AudioPlayer.PlaySE( 4 );
            } );

        seqBigText[0].Insert( 0, rect1.DOAnchorPos( v1+new Vector2(35, -30), 0.05f ).SetEase( Ease.Linear ) );
        seqBigText[0].Insert( 0.05f, rect1.DOAnchorPos( v1+new Vector2(20, 25), 0.05f ).SetEase( Ease.Linear ) );
        seqBigText[0].Insert( 0.1f, rect1.DOAnchorPos( v1, 0.05f ).SetEase( Ease.Linear ) );

        RectTransform rect2 = bigText[1].rectTransform;

        Vector2 v2 = rect2.anchoredPosition;

        seqBigText[1] = DOTween.Sequence().SetLoops( -1, LoopType.Restart )
            .OnPlay( delegate {
                AudioPlayer.PlaySE( 4 );
            } );
        // Mirrors bigText[0]'s offsets so the two images shake in opposite directions.
        seqBigText[1].Insert( 0, rect2.DOAnchorPos( v2 + new Vector2( -35, 30 ), 0.05f ).SetEase( Ease.Linear ) );
        seqBigText[1].Insert( 0.05f, rect2.DOAnchorPos( v2 + new Vector2( -20, -25 ), 0.05f ).SetEase( Ease.Linear ) );
        seqBigText[1].Insert( 0.1f, rect2.DOAnchorPos( v2, 0.05f ).SetEase( Ease.Linear ) );

        Sequence mySequence = DOTween.Sequence();
        mySequence.SetAutoKill( true );

        //黑色遮罩淡化
        mySequence.Insert( 0f, blackPanel.DOFade( 0, 1.6f ).OnComplete( delegate {TuTu.SetActive(true); } ) );
        float timeAddup = 0.1f;

        mySequence.Insert( timeAddup, focusLine.DOFade( 1, 0.5f ).SetEase( Ease.OutSine ).OnPlay( delegate {
            focusLine.gameObject.SetActive( true );
        } ) );
        mySequence.Insert( timeAddup, focusLine.transform.DOScale( 1.5f, 1.9f ).SetEase( Ease.Linear ) );

        // The panel becomes transparent black now, so the fade inserted at 2.3 s goes from clear
        // to opaque.
        Color cBlack = Color.black;
        cBlack.a = 0;
        blackPanel.color = cBlack;

        // Starts at 0.1 + 2.2 = 2.3 s and is fully black by 2.6 s.
        mySequence.Insert( timeAddup+2.2f, blackPanel.DOFade( 1, 0.3f ).SetEase( Ease.OutSine ).OnPlay( delegate {
            blackPanel.gameObject.SetActive( true );
        } ) );

        // bigText[0] drops from scale 5 at 0.25 s and lands at 0.4 s, then starts its shake.
        // bigText[1] follows from 0.4 s to 0.55 s.
        timeAddup += 0.15f;
        rect1.localScale = Vector3.one*5;
        mySequence.Insert( timeAddup, rect1.DOScale( 1, 0.15f ).SetEase( Ease.OutSine ).OnPlay( delegate {
            rect1.gameObject.SetActive( true );
        } ).OnComplete( delegate {
            seqBigText[0].Play();
        } ) );

        timeAddup += 0.15f;
        rect2.localScale = Vector3.one*5;
        mySequence.Insert( timeAddup, rect2.DOScale( 1, 0.15f ).SetEase( Ease.OutSine ).OnPlay( delegate {
            rect2.gameObject.SetActive( true ); 
        } ).OnComplete( delegate {
            seqBigText[1].Play();
        } ) );

        // 0.4 + 3 = 3.4 s: an instant fade to black, after which the sequence completes and calls
        // NextStep.
        timeAddup += 3; //讓信仰爆裂大字展示一陣子，等特效演完後再轉場
        mySequence.Insert( timeAddup, blackPanel.DOFade( 1, 0.0f ) );

        //進入下一場景
        mySequence.OnComplete( delegate {
            NextStep();
        } );
        mySequence.Play();
    }

    private void NextStep() {
        seqBigText[0].Kill();
        seqBigText[1].Kill();

        // Looks up the scene's ExplosionManager and gives it this object for the next step.
        ExplosionManager explosionManager = FindObjectOfType( typeof(ExplosionManager) ) as ExplosionManager;
        explosionManager.ReadyStep2( gameObject );
    }
}
