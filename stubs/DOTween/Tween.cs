// Stands in for DOTween's Tween and Tweener (DG.Tweening): one value tweened from its start to an end over time.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// This stub has only Linear and OutQuad, while DOTween's Ease has many more curves; a tweener
    /// starts with OutQuad, as in DOTween.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
    }

    /// <summary>
    /// DOTween also has Yoyo, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Incremental,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd,
    }

    public abstract class Tween
    {
        internal TweenCallback _onUpdate;
        internal TweenCallback _onComplete;
        internal object _target;
        internal float _start;
        internal float _position;
        internal float _armedAt;
        internal bool _active = true;
        internal bool _playing = true;
        internal bool _complete;
        internal bool _relative;
        internal bool _unscaled;

        protected Tween(object target)
        {
            _target = target;
            DOTween.Register(this);
        }

        internal abstract float FullDuration { get; }

        // Moves the tween to the given time since it started (never backwards).
        internal abstract void Goto(float position);

        // Alive, not complete, and made on that target.
        internal bool IsOn(object target)
        {
            return _active && !_complete && target != null && ReferenceEquals(_target, target);
        }

        // IsOn, or (for a sequence) holding a tween that is.
        internal virtual bool Has(object target)
        {
            return IsOn(target);
        }

        internal void Complete()
        {
            if (_active && !_complete && !float.IsInfinity(FullDuration))
            {
                Goto(FullDuration);
            }
        }

        protected void Finish()
        {
            _complete = true;
            DOTween.Call(_onComplete);
        }
    }

    // Every tweened value (float, int, vector, colour) is handled as an array of floats.
    public class Tweener : Tween
    {
        private readonly Func<float[]> _getter;
        private readonly Action<float[]> _setter;
        private readonly float[] _end;
        private readonly float _duration;
        private readonly bool _angles;
        private float[] _from;
        private float[] _to;
        private bool _started;
        private int _loopsDone;
        internal Ease _ease = Ease.OutQuad;
        internal int _loops = 1;
        internal LoopType _loopType;

        internal Tweener(object target, Func<float[]> getter, Action<float[]> setter, float[] end, float duration, bool angles = false)
            : base(target)
        {
            _getter = getter;
            _setter = setter;
            _end = end;
            _duration = duration;
            _angles = angles;
        }

        internal override float FullDuration
        {
            get { return _loops < 0 ? float.PositiveInfinity : _duration * Math.Max(_loops, 1); }
        }

        internal override void Goto(float position)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
            _position = position;
            bool done = _duration <= 0f || (_loops >= 0 && position >= FullDuration);
            int loop = done ? (_duration <= 0f ? 0 : Math.Max(_loops, 1) - 1) : (int)(position / _duration);
            while (_loopsDone < loop)
            {
                _loopsDone++;
                if (_loopType == LoopType.Incremental)
                {
                    for (int i = 0; i < _to.Length; i++)
                    {
                        float change = _to[i] - _from[i];
                        _from[i] = _to[i];
                        _to[i] += change;
                    }
                }
            }
            float f = done ? 1f : position / _duration - loop;
            if (_ease != Ease.Linear)
            {
                f = f * (2f - f);
            }
            float[] value = new float[_from.Length];
            for (int i = 0; i < value.Length; i++)
            {
                value[i] = _from[i] + (_to[i] - _from[i]) * f;
            }
            _setter(value);
            DOTween.Call(_onUpdate);
            if (done)
            {
                Finish();
            }
        }

        // The start value is read when the tween starts, not when it is made.
        private void Startup()
        {
            _from = _getter();
            _to = new float[_from.Length];
            for (int i = 0; i < _from.Length; i++)
            {
                float change = _relative ? _end[i] : _end[i] - _from[i];
                if (_angles && !_relative)
                {
                    // Shortest way round, never more than half a turn.
                    change -= 360f * (float)Math.Round(change / 360f);
                }
                _to[i] = _from[i] + change;
            }
        }
    }
}
