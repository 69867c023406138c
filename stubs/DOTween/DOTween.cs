// Stand-in for DOTween (DG.Tweening): a small working tween engine, moved on by the host's DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T p_newValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Unset takes the default ease, OutQuad.
    /// </summary>
    public enum Ease { Unset, Linear, InOutSine, OutQuad }

    /// <summary>
    /// A running tween: it reads its start value on its first update and reaches its end after its duration.
    /// </summary>
    public abstract class Tween
    {
        #region Variables
        public TweenCallback onComplete;
        internal Ease EaseType;
        internal object Target;
        private readonly float _duration;
        private float _elapsed;
        private bool _started;
        #endregion

        protected Tween(float p_duration)
        {
            _duration = p_duration;
        }

        #region Methods
        /// <summary>
        /// Moves the tween on by p_deltaTime; true once it has set its end value and called onComplete.
        /// </summary>
        internal bool Update(float p_deltaTime)
        {
            if (!_started)
            {
                Start();
                _started = true;
            }
            _elapsed += p_deltaTime;
            float t = _duration > 0f ? Math.Min(_elapsed / _duration, 1f) : 1f;
            Apply(t < 1f ? Evaluate(t) : 1f);
            if (t < 1f)
            {
                return false;
            }
            onComplete?.Invoke();
            return true;
        }

        private float Evaluate(float p_t) => EaseType switch
        {
            Ease.Linear => p_t,
            Ease.InOutSine => (1f - MathF.Cos(MathF.PI * p_t)) / 2f,
            _ => p_t * (2f - p_t),
        };

        protected abstract void Start();
        protected abstract void Apply(float p_t);
        #endregion
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(float p_duration) : base(p_duration) { }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> p_getter, DOSetter<float> p_setter, float p_endValue, float p_duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(p_getter, p_setter, p_endValue, p_duration, (a, b, t) => a + (b - a) * t));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> p_getter, DOSetter<Color> p_setter, Color p_endValue, float p_duration)
        {
            return Add(new TweenerCore<Color, Color, ColorOptions>(p_getter, p_setter, p_endValue, p_duration, Color.Lerp));
        }

        /// <summary>
        /// Stops every tween whose target is p_targetOrId, without calling its onComplete; returns how many.
        /// </summary>
        public static int Kill(object p_targetOrId)
        {
            return _tweens.RemoveAll(x => x.Target == p_targetOrId);
        }

        /// <summary>
        /// Moves every live tween on by p_deltaTime and drops the finished ones.
        /// </summary>
        public static void ManualUpdate(float p_deltaTime, float p_unscaledDeltaTime)
        {
            // Every live tween is advanced here, and p_unscaledDeltaTime is ignored; in DOTween
            // itself ManualUpdate moves on only tweens set to UpdateType.Manual, and those tweens
            // keep their own update type.
            foreach (Tween tween in _tweens.ToArray())
            {
                if (_tweens.Contains(tween) && tween.Update(p_deltaTime))
                {
                    _tweens.Remove(tween);
                }
            }
        }

        internal static T Add<T>(T p_tween) where T : Tween
        {
            _tweens.Add(p_tween);
            return p_tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T p_tween, Ease p_ease) where T : Tween
        {
            p_tween.EaseType = p_ease;
            return p_tween;
        }

        public static T SetTarget<T>(this T p_tween, object p_target) where T : Tween
        {
            p_tween.Target = p_target;
            return p_tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform p_transform, Vector3 p_endValue, float p_duration)
        {
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(() => p_transform.localPosition, x => p_transform.localPosition = x, p_endValue, p_duration, (a, b, t) => a + (b - a) * t));
        }

        /// <summary>
        /// Turns to the Euler angles p_endValue, each axis the shorter way round.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform p_transform, Vector3 p_endValue, float p_duration)
        {
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(() => p_transform.localRotation.eulerAngles, x => p_transform.localRotation = Quaternion.Euler(x), p_endValue, p_duration,
                (a, b, t) => a + new Vector3(Shortest(b.x - a.x), Shortest(b.y - a.y), Shortest(b.z - a.z)) * t));
        }

        private static float Shortest(float p_delta) => ((p_delta % 360f) + 540f) % 360f - 180f;
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T1> _getter;
        private readonly DOSetter<T1> _setter;
        private readonly T2 _endValue;
        private readonly Func<T1, T2, float, T1> _lerp;
        private T1 _startValue;

        internal TweenerCore(DOGetter<T1> p_getter, DOSetter<T1> p_setter, T2 p_endValue, float p_duration, Func<T1, T2, float, T1> p_lerp) : base(p_duration)
        {
            _getter = p_getter;
            _setter = p_setter;
            _endValue = p_endValue;
            _lerp = p_lerp;
        }

        protected override void Start() => _startValue = _getter();
        protected override void Apply(float p_t) => _setter(p_t >= 1f && _endValue is T1 end ? end : _lerp(_startValue, _endValue, p_t));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct ColorOptions { }
    public struct VectorOptions { }
}
