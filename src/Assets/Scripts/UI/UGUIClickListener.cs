using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UGUIClickListener : MonoBehaviour, IPointerClickHandler
{
    // --------------------------------------
    // 前置設定
    // 
    // [1] 創建 Event System
    // [2] UI Image 加入 Component Raycast Target
    // 
    // --------------------------------------

    // 按鈕動作
    public Action<UGUIClickListener> act;

    // 加入 UGUIClickListener 元件，並指定 Click 後的 Method
    public static UGUIClickListener Init(GameObject go, Action<UGUIClickListener> action)
    {
        UGUIClickListener listener = go.GetComponent<UGUIClickListener>();

        if (listener == null)
            listener = go.AddComponent<UGUIClickListener>();

        listener.act = action;
        return listener;
    }


    // 進入點擊範圍會觸發此自定義的 Method
    public void OnPointerClick(PointerEventData data)
    {
        if (act != null)
            act(this);
    }
}

public class UGUIClickListener_Pos : MonoBehaviour, IPointerClickHandler
{
    // --------------------------------------
    // 前置設定
    // 
    // [1] 創建 Event System
    // [2] UI Image 加入 Component Raycast Target
    // 
    // --------------------------------------

    // 按鈕動作
    public Action<Vector2> act;

    // 加入 UGUIClickListener_Pos 元件，並指定 Click 後的 Method
    public static UGUIClickListener_Pos Init(GameObject go, Action<Vector2> action)
    {
        UGUIClickListener_Pos listener = go.GetComponent<UGUIClickListener_Pos>();

        if (listener == null)
            listener = go.AddComponent<UGUIClickListener_Pos>();

        listener.act = action;
        return listener;
    }


    // 進入點擊範圍會觸發此自定義的 Method
    public void OnPointerClick(PointerEventData data)
    {
        if (act != null)
            act(data.position);
    }
}
