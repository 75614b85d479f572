/*
 * Turns pointer input on a UI element into one int callback per press: 0 for a click, -1 for a
 * drag more than 100 pixels left, 1 for more than 100 pixels right. OnPointerDown records the
 * pointer and arms allowSendEvent; whichever handler fires first disarms it, so a swipe suppresses
 * the later click and only one value is sent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UGUIHorizontalListener : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IDragHandler
{
    // --------------------------------------
    // 前置設定
    // 
    // [1] 創建 Event System
    // [2] UI Image 加入 Component Raycast Target
    // 
    // --------------------------------------

    // 按鈕動作
    public Action<int> act;

    // 可否觸發橫銜事件 (只觸發 "一次" )
    public bool allowSendEvent;

    // 最後的觸控點 ID
    public int  lastPointerID;

    // 最後的觸控點位置 X
    public float  touchPosX;


    /// <summary>
    /// Reuses an existing listener on go and replaces its callback; act must be set before any
    /// pointer event, since the handlers call it directly.
    /// </summary>
    public static UGUIHorizontalListener Init(GameObject go, Action<int> action)
    {
        UGUIHorizontalListener listener = go.GetComponent<UGUIHorizontalListener>();

        if (listener == null)
            listener = go.AddComponent<UGUIHorizontalListener>();

        listener.act = action;
        return listener;
    }

    public void OnPointerDown(PointerEventData data)
    {
        // 滑鼠按下記錄當下觸控點
        lastPointerID = data.pointerId;
        touchPosX     = data.position.x;

        // 允許滑鼠滑動偵測
        allowSendEvent = true;
    }

    public void OnPointerClick(PointerEventData data)
    {
        if (!allowSendEvent)
            return;

        // 不允許滑鼠滑動偵測
        allowSendEvent = false;

        // 發送空的橫向滑動事件
        act(0);
    }

    public void OnDrag(PointerEventData data)
    {
        if (data.pointerId != lastPointerID || !allowSendEvent)
            return;

        // Offsets are measured from the press point: pressing at x 500 and dragging to 390 gives
        // -110 and sends -1; exactly ±100 sends nothing.
        if (data.position.x - touchPosX < -100)
        {
            // 不允許滑鼠滑動偵測
            allowSendEvent = false;

            // 發送 "往左" 的橫向滑動事件
            act(-1);
        }
        else if (data.position.x - touchPosX > 100)
        {
            // 不允許滑鼠滑動偵測
            allowSendEvent = false;

            // 發送 "往右" 的橫向滑動事件
            act(1);
        }
    }
}
