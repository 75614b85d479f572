// Stand-in for the GAF Flash-clip player for Unity (GAF.Core, GAFInternal.Core and the other GAF
// namespaces the game imports). Not a renderer: a clip with a frame count that plays at a fixed
// frame rate while its GameObject is active, fires the triggers added on its frames, and wraps or
// stops by its wrap mode.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GAFInternal.Core
{
    public enum GAFWrapMode { Once, Loop }

    public class GAFBaseClip : MonoBehaviour
    {
        /// <summary>Frames in the clip (set by the prefab that holds it).</summary>
        public int framesCount = 1;
        public float frameRate = 30f;
        public GAFWrapMode wrapMode = GAFWrapMode.Loop;

        private uint currentFrameNumber = 1;
        private bool isPlaying = true;

        private readonly List<(Action<GAFBaseClip> callback, uint frame)> triggers = new List<(Action<GAFBaseClip>, uint)>();
        private float frameTime;
        private bool enteredFrame;

        public void addTrigger(Action<GAFBaseClip> callback, uint frameNumber) => triggers.Add((callback, frameNumber));

        public void removeTrigger(Action<GAFBaseClip> callback, uint frameNumber) =>
            triggers.RemoveAll(t => t.frame == frameNumber && t.callback == callback);

        public void removeAllTriggers() => triggers.Clear();

        public uint getFramesCount() => (uint)framesCount;

        public void setAnimationWrapMode(GAFWrapMode mode) => wrapMode = mode;

        public void play() => isPlaying = true;

        public void gotoAndPlay(uint frameNumber)
        {
            GoTo(frameNumber);
            isPlaying = true;
        }

        public void gotoAndStop(uint frameNumber)
        {
            GoTo(frameNumber);
            isPlaying = false;
        }

        private void GoTo(uint frameNumber)
        {
            currentFrameNumber = Math.Clamp(frameNumber, 1u, getFramesCount());
            frameTime = 0f;
            enteredFrame = false;
        }

        private void OnEnable()
        {
            GoTo(1);
            isPlaying = true;
        }

        private void Update()
        {
            if (!enteredFrame)
            {
                enteredFrame = true;
                Fire(currentFrameNumber);
            }
            if (!isPlaying) return;
            frameTime += Time.deltaTime;
            while (isPlaying && frameTime >= 1f / frameRate)
            {
                frameTime -= 1f / frameRate;
                if (currentFrameNumber < getFramesCount()) currentFrameNumber++;
                else if (wrapMode == GAFWrapMode.Loop) currentFrameNumber = 1;
                else
                {
                    isPlaying = false;
                    break;
                }
                Fire(currentFrameNumber);
            }
        }

        private void Fire(uint frame)
        {
            foreach (var t in triggers.Where(t => t.frame == frame).ToList())
            {
                if (isActiveAndEnabled && triggers.Contains(t)) t.callback(this);
            }
        }
    }
}

namespace GAF.Core
{
    public class GAFMovieClip : GAFInternal.Core.GAFBaseClip { }
}

// The game imports these namespaces but uses none of their types: each holds an empty marker.
namespace GAF.Assets { internal static class Namespace { } }

namespace GAF.SWC { internal static class Namespace { } }

namespace GAF.Animation { internal static class Namespace { } }

namespace GAF.Animation.Playback { internal static class Namespace { } }
