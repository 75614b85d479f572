// Working replacement of DOTween (DG.Tweening) and DOTween Pro's DOTweenAnimation, written from the
// game's calls, not DOTween's source. This file: the DOTweenAnimation component a scene sets up in
// the inspector; the game only restarts it (DORestart).
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { Scale, ShakePosition }

    /// <summary>One tween described by fields, built the first time it is needed (Start when autoPlay,
    /// else the first DORestart) and replayed from its start by DORestart.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.Scale;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        /// <summary>True: the end value is where it comes from, the current value where it goes.</summary>
        public bool isFrom;
        /// <summary>Scale: the end scale. ShakePosition: the strength on x and y (anchored position units).</summary>
        public Vector3 endValueV3 = Vector3.one;
        /// <summary>ShakePosition: jumps a second, and how far (degrees) each jump may turn from the opposite way.</summary>
        public int vibrato = 10;
        public float randomness = 90f;
        /// <summary>Plays on Start (DOTween Pro's default is true; these placeholders default to false).</summary>
        public bool autoPlay;

        public Tween tween { get; private set; }

        private void Start()
        {
            if (autoPlay) DORestart();
        }

        /// <summary>Replays the tween from its start; fromHere rebuilds it from the target's current values.</summary>
        public void DORestart(bool fromHere = false)
        {
            if (tween == null || tween.killed || fromHere)
            {
                tween?.Kill();
                tween = Build();
            }
            tween.Restart();
        }

        private Tweener Build()
        {
            Tweener t = animationType == DOTweenAnimationType.ShakePosition
                ? ShortcutExtensions.Shake((RectTransform)transform, duration, endValueV3, vibrato, randomness, false, true)
                : transform.DOScale(endValueV3, duration);
            t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType);
            return isFrom ? t.From() : t;
        }

        private void OnDestroy() => tween?.Kill();
    }
}
