/*
 * Holds an atlas texture and a list of GameObject–sprite pairs on a UI object; when autoDestroy is
 * true the component removes itself in Start, so the data can be read only before then.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace UImage
{
    [RequireComponent(typeof(RectTransform))]
    public class ULayout : MonoBehaviour
    {
        public Texture2D mAtlas;

        public List<ULayoutSprite> mSprites = new List<ULayoutSprite>();

        public bool autoDestroy = true;

        private void Start()
        {
            if (autoDestroy)
                Destroy(this);
        }
    }

    [System.Serializable]
    public class ULayoutSprite
    {
        public GameObject go;
        public Sprite spr;

        public ULayoutSprite(GameObject go, Sprite spr)
        {
            this.go = go;
            this.spr = spr;
        }
    }
}
