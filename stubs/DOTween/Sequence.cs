// Stands in for DOTween's Sequence (DG.Tweening): tweens played one after another (Append) or together (Join).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _items = new List<Tween>();
        private float _duration;
        private float _lastStart;

        internal Sequence()
            : base(null)
        {
        }

        internal override float FullDuration
        {
            get { return _duration; }
        }

        public Sequence Append(Tween t)
        {
            _lastStart = _duration;
            return Add(t, _duration);
        }

        public Sequence Join(Tween t)
        {
            return Add(t, _lastStart);
        }

        public Sequence AppendInterval(float interval)
        {
            _duration += interval;
            return this;
        }

        internal override void Goto(float position)
        {
            _position = position;
            foreach (Tween t in _items.ToArray())
            {
                if (!t._active || t._complete || position < t._start)
                {
                    continue;
                }
                if (DOTween.TargetDestroyed(t))
                {
                    t._active = false;
                    continue;
                }
                t.Goto(position - t._start);
            }
            DOTween.Call(_onUpdate);
            if (position >= _duration)
            {
                Finish();
            }
        }

        internal override bool Has(object target)
        {
            return _active && !_complete && _items.Exists(t => t.Has(target));
        }

        private Sequence Add(Tween t, float start)
        {
            DOTween.Unregister(t);
            t._start = start;
            _items.Add(t);
            _duration = Math.Max(_duration, start + t.FullDuration);
            return this;
        }
    }
}
