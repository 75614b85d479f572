/*
 * Holds one callback that FocusLineFX runs if it was set, while Deactive hides this object.
 */
using UnityEngine;
using System;

public class AutoDeactive : MonoBehaviour
{
    private Action act;

    public void Init(Action action)
    {
        act = action;
    }

    private void FocusLineFX()
    {
        if(act != null) act();
    }

    private void Deactive()
    {
        gameObject.SetActive(false);
    }
}
