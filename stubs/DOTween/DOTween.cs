// Stands in for DOTween's DOTween class (DG.Tweening): makes tweens and advances them each frame from a hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Top-level tweens; tweens inside a sequence are advanced by it.
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _driver;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, () => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new Tweener(null, () => new float[] { getter() }, v => setter((int)Math.Round(v[0])), new float[] { endValue }, duration);
        }

        /// <summary>
        /// Only tween targets are matched, since this stub keeps no ids. DOTween's IsTweening also
        /// matches ids set with SetId.
        /// </summary>
        public static bool IsTweening(object targetOrId)
        {
            return _tweens.Exists(t => t.Has(targetOrId));
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.IsOn(target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static int Play(object target)
        {
            int count = 0;
            foreach (Tween t in _tweens)
            {
                if (!t._playing && t.IsOn(target))
                {
                    t._playing = true;
                    count++;
                }
            }
            return count;
        }

        // A new tween autoplays from the next frame.
        internal static void Register(Tween t)
        {
            if (_driver == null)
            {
                // A new driver means a new world (the old driver went with it): its tweens are dropped.
                _tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _driver = go.AddComponent<DOTweenComponent>();
            }
            t._armedAt = Time.unscaledTime;
            if (!_tweens.Contains(t))
            {
                _tweens.Add(t);
            }
        }

        internal static void Unregister(Tween t)
        {
            _tweens.Remove(t);
        }

        internal static bool TargetDestroyed(Tween t)
        {
            return t._target is UnityEngine.Object o && o == null;
        }

        internal static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.Log("DOTween: a tween callback threw: " + e);
            }
        }

        internal static void Tick()
        {
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t._active || t._complete)
                {
                    _tweens.Remove(t);
                    continue;
                }
                if (!t._playing || t._armedAt == Time.unscaledTime)
                {
                    continue;
                }
                if (TargetDestroyed(t))
                {
                    t._active = false;
                    continue;
                }
                try
                {
                    t.Goto(t._position + (t._unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
                }
                catch (Exception e)
                {
                    Debug.Log("DOTween: a tween failed: " + e);
                }
            }
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick();
        }
    }
}
