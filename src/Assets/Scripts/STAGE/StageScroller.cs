/*
 * Runs a horizontally dragged stage-select strip. Pointer events move the root RectTransform. A
 * fast release hands off to Update for damped coasting, while a slow release, or the end of
 * coasting, snaps root to the nearest slot with a DOTween sequence. Every position written to root
 * by dragging or coasting keeps y at 0.16 times x, so the strip slides along a slight diagonal.
 * StageSlotInit sets up the slots, StagePosInit places the strip, and lockScroll blocks all
 * pointer handling until SetLockScroll(false). The snapped stageID also picks which slot's board
 * gets the looping pulse.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StageScroller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [Header("關卡數量")]
    public int stageCount = 10;
    [Header("關卡欄位")]
    public StageSlot[] slots = new StageSlot[10];
    [Header("NEW字樣物件")]
    public RectTransform[] newFX;

    [Header("拖曳參數")]
    public StageScroller_Parameter param;

    /// <summary>
    /// The snap tween; its OnKill sets this field back to null, so a non-null value means a snap is
    /// still running.
    /// </summary>
    Sequence seqLocateFX;
    /// <summary>
    /// The looping pulse on the selected slot's board; killed and rebuilt whenever the selection
    /// changes.
    /// </summary>
    Sequence seqBoardFX;
    Sequence seqNew;

    /// <summary>
    /// Remembers the last collider that played the drag sound, so touching the same collider again
    /// stays silent until a different one is entered.
    /// </summary>
    Collider2D lastTrigger;
    public bool canPlayDragSFX;

    void Start ()
    {
        // Endless loop: elements 1 to 3 each bounce up and back over 0.24 s, starting 0.1 s apart.
        // The last insert ends at 0.5 s, which sets the length of one loop.
        seqNew = DOTween.Sequence().SetLoops(-1);
        seqNew.Insert(0.0f, newFX[1].DOAnchorPos(new Vector2(-25.0f, 10.0f), 0.12f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo));
        seqNew.Insert(0.1f, newFX[2].DOAnchorPos(new Vector2(0.0f, 10.0f), 0.12f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo));
        seqNew.Insert(0.2f, newFX[3].DOAnchorPos(new Vector2(25.0f, 10.0f), 0.12f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo));
        seqNew.Insert(0.4f, newFX[3].DOAnchorPos(new Vector2(25.0f, 0.0f), 0.1f));
        seqNew.Play();
    }

    /// <summary>
    /// progress is the 0-based index of the first uncleared stage. For example, stageMax 6 and
    /// progress 2 give cleared slots 0 and 1, current slot 2, slots 3 to 5 with defaultBeliever,
    /// and slots 6 to 9 hidden. believer must hold sprites for every index up to progress that is
    /// below stageMax.
    /// </summary>
    public void StageSlotInit(int stageMax, int progress, Sprite[] believer)
    {
        stageCount = stageMax;

        for (int i = 0; i < 10; i++)
        {
            if (i < stageCount)
            {
                slots[i].rect.gameObject.SetActive(true);

                if (i < progress)
                {
                    slots[i].believerSmall.sprite = believer[i];
                    slots[i].SetCleared(true);
                }
                else if (i == progress)
                {
                    slots[i].believerSmall.sprite = believer[i];
                    slots[i].SetCleared(false);
                }
                else
                {
                    slots[i].believerSmall.sprite = defaultBeliever;
                    slots[i].SetCleared(false);
                }

                // Resizes the image to the pixel size of the sprite just assigned.
                slots[i].believerSmall.SetNativeSize();
            }
            else
            {
                slots[i].rect.gameObject.SetActive(false);
                slots[i].believerSmall.sprite = null;
            }
        }

        // With progress outside 0 to stageMax-1 (for example progress == stageMax once all stages
        // are cleared), no slot is current, so the marker is hidden.
        if (progress >= 0 && progress < stageMax)
        {
            newFX[0].anchoredPosition = slots[progress].rect.anchoredPosition + Vector2.up * 110.0f;
            newFX[0].gameObject.SetActive(true);
        }
        else
        {
            newFX[0].gameObject.SetActive(false);
        }
    }

    public StageManagerUI ui;
    public RectTransform root;
    public Sprite defaultBeliever;
    public StageClickBoard stageClickBoard;

    /// <summary>
    /// id is a 1-based stage number; 0 selects the leftmost starting view instead of a stage.
    /// </summary>
    public void StagePosInit(int id)
    {
        float axis = 0.0f;

        // For 10 stages the start is -2400; for 6 stages it is -2400 + 4 * 210 = -1560. Each
        // missing stage moves the start 210 units right, the same spacing LocateStageCalculation
        // assumes.
        if (id == 0)
        {
            //視線起始位置最左係使用該關卡的 / 關卡最左，藉此解決先做先天堂的問題
            axis = -2400.0f + (10 - stageCount) * 210.0f;
        }
        else
        {
            // Negating the slot's x brings that slot to the root's origin. The y value comes from
            // the 0.16 ratio, not from the slot.
            axis = -slots[id - 1].rect.anchoredPosition.x;
        }

        float y = axis * 0.16f;
        root.anchoredPosition = new Vector2(axis, y);
    }

    [Header("關卡索引")]
    public int stageID;

    //關卡減速中
    void Update()
    {
        // Coasting after a flick: each frame the speed moves 100 * deltaTime closer to 0 and is
        // added to x. At 60 fps a release speed of 65 drops about 1.67 per frame and stops after
        // roughly 39 frames.
        if (lockScroll || !param.onSpeedDown)
        { return; }

        float dampingRange = 100.0f;
        param.dragDeltaX = Mathf.MoveTowards(param.dragDeltaX, 0, Time.deltaTime * dampingRange);

        float axis = root.anchoredPosition.x;
        axis += param.dragDeltaX;
        float y = axis * 0.16f;

        root.anchoredPosition = new Vector2(axis, y);
        // MoveTowards lands exactly on its target, so this equality test is reached; coasting then
        // ends in a snap.
        if (param.dragDeltaX == 0.0f)
        {
            param.onSpeedDown = false;
            LocateStageCalculation();
        }
    }

    /// <summary>
    /// Starts true, so nothing can be dragged until SetLockScroll(false) is called.
    /// </summary>
    [Header("鎖定拖曳功能")]
    public bool lockScroll = true;

    /// <summary>
    /// Begins a gesture: stores the pointer and the baseline positions, stops any coasting, and
    /// kills a running snap, so the new drag starts from wherever root currently is.
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
        if (lockScroll)
        { return; }

        param.pointerID = data.pointerId;

        param.onSpeedDown = false;

        // Cleared so that the first OnDrag calls go through the movement threshold in
        // StartDragStage.
        param.onDrag = false;

        param.rootPosX = root.anchoredPosition.x;
        param.pointerDownX = data.position.x;
        param.dragDeltaX = 0.0f;

        if (seqLocateFX != null)
        { seqLocateFX.Kill(); }
    }

    public void OnDrag(PointerEventData data)
    {
        if (lockScroll || data.pointerId != param.pointerID)
        { return; }

        // Until the threshold is crossed, root does not move. After that, its x is the baseline
        // plus the total pointer offset from the press, so per-event errors never accumulate.
        if (!param.onDrag)
        {
            StartDragStage(data.position.x);
        }
        else
        {
            float axis = param.rootPosX + (data.position.x - param.pointerDownX);
            float y = axis * 0.16f;
            root.anchoredPosition = new Vector2(axis, y);

            // Keeps the latest per-event pointer delta, clamped to ±65; OnPointerUp and Update use
            // it as the release speed.
            param.dragDeltaX = Mathf.Clamp(data.delta.x, -65.0f, 65.0f);
        }
    }

    //拖曳分鏡，equal to 視覺上的微調
    void StartDragStage( float dragPointX )
    {
        // Moving more than 5 units from the press point turns the gesture into a drag. Board
        // clicks are disabled, and the drag effects start only once per gesture because onDragFX
        // stays set until the snap completes.
        if (Mathf.Abs(dragPointX - param.pointerDownX) > 5.0f)
        {
            stageClickBoard.SetClickable(false);

            param.onDrag = true;

            if (!param.onDragFX)
            {
                param.onDragFX = true;

                ui.DragStartFX(0.0f);

                if (seqBoardFX != null)
                {
                    // Rewinding first returns the board to its starting scale before the pulse is
                    // killed.
                    seqBoardFX.Rewind();
                    seqBoardFX.Kill();
                }
            }
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        // A release that never crossed the drag threshold leaves the position and stageID
        // unchanged.
        if (lockScroll || data.pointerId != param.pointerID || !param.onDragFX)
        { return; }

        // A last delta above 10 units coasts in Update; a slower release snaps at once.
        if (Mathf.Abs(param.dragDeltaX) > 10.0f)
        {
            param.onSpeedDown = true;
        }
        else
        {
            LocateStageCalculation();
        }
    }

    //關卡定位計算
    void LocateStageCalculation()
    {
        // Clamps x to the strip's range, then picks the nearest slot at 210-unit spacing. For
        // example, x = -530 gives 530 / 210 ≈ 2.52, which rounds to index 3, so stageID is 4.
        float axis = Mathf.Clamp(root.anchoredPosition.x, -210.0f * ( stageCount - 1 ), 0.0f);

        int index = Mathf.RoundToInt( Mathf.Abs(axis) / 210.0f );
        stageID = index + 1;

        LocateStage(0.0f);
    }

    //關卡定位
    public void LocateStage(float delaySec)
    {
        // Tweens root to the stored stage over 0.5 s after delaySec. Both the OnComplete auto-kill
        // and an external Kill fire OnKill, which clears seqLocateFX.
        seqLocateFX = DOTween.Sequence().SetAutoKill(true);
        seqLocateFX.Insert(delaySec, root.DOAnchorPos(GetLocatePos(stageID), 0.5f).SetEase(Ease.OutQuad));
        seqLocateFX.OnComplete(LocateStageCompleted);
        seqLocateFX.OnKill(() => seqLocateFX = null);
        seqLocateFX.Play();
    }

    /// <summary>
    /// Clears the drag flags so the next gesture triggers the drag effects again, then reports the
    /// chosen stage to the UI and restarts the board pulse.
    /// </summary>
    void LocateStageCompleted()
    {
        param.onDrag = false;
        param.onDragFX = false;

        ui.DragCompletedFX(stageID);

        SetBoardFX();
    }

    public void SetBoardFX()
    {
        // Ensures only one pulse loop runs at a time.
        ClearBoardFX();

        // Each loop stretches the board's y scale to 1.12, back to 1, to 1.05, back to 1, then
        // holds for 0.1 s, which makes 0.85 s per loop.
        seqBoardFX = DOTween.Sequence().SetLoops(-1);

        RectTransform rect = slots[stageID - 1].board.rectTransform;

        seqBoardFX.Append(rect.DOScale(new Vector3(1.0f, 1.12f, 1.0f), 0.2f).SetEase(Ease.InOutQuad));
        seqBoardFX.Append(rect.DOScale(1.0f, 0.15f).SetEase(Ease.Linear));
        seqBoardFX.Append(rect.DOScale(new Vector3(1.0f, 1.05f, 1.0f), 0.2f).SetEase(Ease.InOutQuad));
        seqBoardFX.Append(rect.DOScale(1.0f, 0.2f).SetEase(Ease.Linear));
        seqBoardFX.Append(rect.DOScale(1.0f, 0.1f));
        seqBoardFX.Play();
    }

    public void ClearBoardFX()
    {
        if (seqBoardFX != null)
        {
            seqBoardFX.Rewind();
            seqBoardFX.Kill();
        }
    }

    void OnDestroy()
    {
        seqNew.Kill();
        if (seqBoardFX != null)
        { seqBoardFX.Kill(); }
    }

    public void AllowPlayDragSFX(bool play)
    {
        canPlayDragSFX = play;
    }

    /// <summary>
    /// Plays the drag sound when a collider other than the previous one is entered, and only while
    /// AllowPlayDragSFX(true) is in effect.
    /// </summary>
    void OnTriggerEnter2D(Collider2D sender)
    {
        if (!canPlayDragSFX)
        { return; }

        if (lastTrigger != sender)
        {
            lastTrigger = sender;

            AudioPlayer.PlaySE(6);
        }
    }

    public void SetStageID(int id)
    {
        stageID = id;
    }

    /// <summary>
    /// stageID is 1-based. Negating both coordinates of the slot brings that slot to the root's
    /// origin.
    /// </summary>
    public Vector2 GetLocatePos(int stageID)
    {
        Vector2 originPos = slots[stageID - 1].rect.anchoredPosition;
        return new Vector2(-originPos.x, -originPos.y);
    }

    public void SetLockScroll( bool locked )
    {
        lockScroll = locked;
    }
}

/// <summary>
/// One slot's UI references. In SetCleared, cleared and uncleared states use different board and
/// image tints, the Shadow on believerSmall is enabled only when uncleared, and the clear object is
/// shown only when cleared. believerSmall must carry a Shadow component.
/// </summary>
[System.Serializable]
public class StageSlot
{
    public RectTransform rect;
    public Image board;
    public Image believerSmall;
    public GameObject clear;

    public void SetCleared( bool cleared )
    {
        board.color = cleared ? new Color32(240, 35, 35, 255) : new Color32(85, 85, 85, 255);

        believerSmall.color = cleared ? new Color32(150, 50, 50, 255) : new Color32(255, 255, 255, 255);
        believerSmall.GetComponent<Shadow>().enabled = !cleared;

        clear.SetActive(cleared);
    }
}

[System.Serializable]
public class StageScroller_Parameter
{
    public int pointerID;

    public bool onSpeedDown;

    public bool onDrag;
    public bool onDragFX;

    public float rootPosX;
    public float pointerDownX;

    public float dragDeltaX;
}
