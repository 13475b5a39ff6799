// Stand-in of the DOTween plug-in (Demigiant): the value plug-ins that read, interpolate and write
// each kind of tweened value (float, Vector2, Vector3, rotation), in DG.Tweening.Plugins, and the
// DG.Tweening.Plugins.Core.PathCore namespace that src/ names in a using line.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    /// <summary>
    /// One tweened value: read at startup, then written at each eased fraction (0 = start, 1 = end).
    /// </summary>
    internal abstract class TweenPlugin
    {
        /// <summary>
        /// Reads the start value (and the end value when it is only known at startup).
        /// </summary>
        public abstract void Startup();

        /// <summary>
        /// Writes the value at the eased fraction.
        /// </summary>
        public abstract void Apply(float eased);

        /// <summary>
        /// How far start and end lie apart, in units (degrees for rotations); speed-based tweens
        /// divide it by their speed to get their duration.
        /// </summary>
        public abstract float Distance { get; }
    }

    internal sealed class ValuePlugin<T> : TweenPlugin
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T> endAtStartup;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, float> distance;
        T start;
        T end;

        public ValuePlugin(Func<T> getter, Action<T> setter, T end, Func<T> endAtStartup, Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.endAtStartup = endAtStartup;
            this.lerp = lerp;
            this.distance = distance;
        }

        public override void Startup()
        {
            start = getter();
            if (endAtStartup != null)
            {
                end = endAtStartup();
            }
        }

        public override void Apply(float eased)
        {
            setter(lerp(start, end, eased));
        }

        public override float Distance
        {
            get { return distance(start, end); }
        }
    }

    /// <summary>
    /// Makes the plug-in of each value kind.
    /// </summary>
    internal static class TweenPlugins
    {
        public static TweenPlugin Float(Func<float> getter, Action<float> setter, float end)
        {
            return new ValuePlugin<float>(getter, setter, end, null, (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a));
        }

        public static TweenPlugin Vector2(Func<Vector2> getter, Action<Vector2> setter, Vector2 end)
        {
            return new ValuePlugin<Vector2>(getter, setter, end, null, (a, b, t) => a + (b - a) * t, (a, b) => (b - a).magnitude);
        }

        public static TweenPlugin Vector3(Func<Vector3> getter, Action<Vector3> setter, Vector3 end)
        {
            return new ValuePlugin<Vector3>(getter, setter, end, null, (a, b, t) => a + (b - a) * t, (a, b) => (b - a).magnitude);
        }

        /// <summary>
        /// A rotation along the shortest way; the end is fixed now, or read at startup when
        /// endAtStartup is given (DOLookAt).
        /// </summary>
        public static TweenPlugin Rotation(Func<Quaternion> getter, Action<Quaternion> setter, Quaternion end, Func<Quaternion> endAtStartup)
        {
            return new ValuePlugin<Quaternion>(getter, setter, end, endAtStartup, Quaternion.SlerpUnclamped, Quaternion.Angle);
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// DOTween keeps its path tweens here. src/ names the namespace in a using line but calls
    /// nothing from it, so it holds only this marker, which lets that using line compile.
    /// </summary>
    internal static class PathCoreNamespace
    {
    }
}
