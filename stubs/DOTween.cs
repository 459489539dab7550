// Stand-in for the DOTween tweening package (DG.Tweening), which no registry serves here: a small working
// replacement. A tween moves a value from where it is to its end over its duration, a step each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only two of DOTween's many eases exist here.
    /// </summary>
    public enum Ease { OutQuad, OutQuart }
    public enum RotateMode { Fast }
    public delegate void TweenCallback();

    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal Ease ease;
        internal TweenCallback onComplete;
        public Tween SetEase(Ease ease){ this.ease = ease; return this; }
        public Tween OnComplete(TweenCallback action){ onComplete = action; return this; }
    }

    public static class TweenExtensions
    {
        internal static List<Tween> tweens = new List<Tween>();

        // Called by the engine's loop after Update.
        internal static void Step(float deltaTime){
            foreach (var t in tweens.ToArray()){
                if (!tweens.Contains(t)) continue;
                t.elapsed = MathF.Min(t.elapsed + deltaTime, t.duration);
                float k = t.duration > 0 ? t.elapsed / t.duration : 1;
                t.apply(1 - MathF.Pow(1 - k, t.ease == Ease.OutQuart ? 4 : 2));
                if (k < 1) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }

        static Tween Add(Component target, float duration, Action<float> apply){
            var t = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        public static Tween DOMove(this Transform t, Vector3 end, float duration){
            var start = t.position;
            return Add(t, duration, k => t.position = Vector3.Lerp(start, end, k));
        }

        public static Tween DOMoveY(this Transform t, float end, float duration){
            float start = t.position.y;
            return Add(t, duration, k => t.position = new Vector3(t.position.x, start + (end - start) * k, t.position.z));
        }

        /// <summary>
        /// The mode is ignored and the Euler angles are lerped one by one, so a turn from 350 to 10
        /// degrees goes the long way, through 180. DOTween's RotateMode.Fast takes the short 20.
        /// </summary>
        public static Tween DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode){
            var start = t.localEulerAngles;
            return Add(t, duration, k => t.localEulerAngles = Vector3.Lerp(start, end, k));
        }

        public static Tween DOOrthoSize(this Camera c, float end, float duration){
            float start = c.orthographicSize;
            return Add(c, duration, k => c.orthographicSize = start + (end - start) * k);
        }

        public static Tween DOAnchorPosX(this RectTransform t, float end, float duration){
            float start = t.anchoredPosition.x;
            return Add(t, duration, k => t.anchoredPosition = new Vector2(start + (end - start) * k, t.anchoredPosition.y));
        }

        public static Tween DOAnchorPosY(this RectTransform t, float end, float duration){
            float start = t.anchoredPosition.y;
            return Add(t, duration, k => t.anchoredPosition = new Vector2(t.anchoredPosition.x, start + (end - start) * k));
        }

        // Stops the component's tweens without completing them.
        public static void DOKill(this Component target){ tweens.RemoveAll(t => t.target == target); }
    }
}
