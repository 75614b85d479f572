/*
 * Sets its RectTransform position through SetPos and, on Recycle, passes itself to the callback
 * given in Init; Init must run first.
 */
using UnityEngine;
using System;

public class CircleEvent : MonoBehaviour
{
    private RectTransform rect;
    private Action<CircleEvent> ev;

    public void Init(Action<CircleEvent> act)
    {
        rect = GetComponent<RectTransform>();
        ev = act;
    }

    public void SetPos(Vector2 pos)
    {
        rect.anchoredPosition = pos;
    }
	
	private void Recycle()
    {
        if(ev != null) ev(this);
    }
}
