// Stand-in for DOTween's plugin options (DG.Tweening.Plugins.Options) and the value plugins behind them.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }
    public struct NoOptions : IPlugOptions { }
    public struct FloatOptions : IPlugOptions { public bool snapping; }
    /// <summary>
    /// Only snapping here; DOTween's VectorOptions also has an axis constraint that limits a tween
    /// to one axis.
    /// </summary>
    public struct VectorOptions : IPlugOptions { public bool snapping; }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; }
    /// <summary>
    /// DOTween's QuaternionOptions also carries an axis constraint and an up vector, which are
    /// absent here.
    /// </summary>
    public struct QuaternionOptions : IPlugOptions { public RotateMode rotateMode; }
}

namespace DG.Tweening.Core
{
    internal sealed class FloatPlugin : ITweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin I = new FloatPlugin();
        public float FromGetter(float v) => v;
        public float Change(TweenerCore<float, float, FloatOptions> t, float s, float e) => e - s;
        public float Add(float a, float b) => a + b;
        public float Evaluate(TweenerCore<float, float, FloatOptions> t, float s, float c, float k)
        {
            var v = s + c * k;
            return t.plugOptions.snapping ? (float)Math.Round(v) : v;
        }
    }

    internal sealed class IntPlugin : ITweenPlugin<int, int, NoOptions>
    {
        internal static readonly IntPlugin I = new IntPlugin();
        public int FromGetter(int v) => v;
        public int Change(TweenerCore<int, int, NoOptions> t, int s, int e) => e - s;
        public int Add(int a, int b) => a + b;
        public int Evaluate(TweenerCore<int, int, NoOptions> t, int s, int c, float k) => (int)Math.Round(s + c * (double)k);
    }

    internal sealed class Vector2Plugin : ITweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin I = new Vector2Plugin();
        public Vector2 FromGetter(Vector2 v) => v;
        public Vector2 Change(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 s, Vector2 e) => e - s;
        public Vector2 Add(Vector2 a, Vector2 b) => a + b;
        public Vector2 Evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 s, Vector2 c, float k)
        {
            var v = s + c * k;
            return t.plugOptions.snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
        }
    }

    internal sealed class Vector3Plugin : ITweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin I = new Vector3Plugin();
        public Vector3 FromGetter(Vector3 v) => v;
        public Vector3 Change(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 s, Vector3 e) => e - s;
        public Vector3 Add(Vector3 a, Vector3 b) => a + b;
        public Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 s, Vector3 c, float k)
        {
            var v = s + c * k;
            return t.plugOptions.snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }
    }

    internal sealed class ColorPlugin : ITweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin I = new ColorPlugin();
        public Color FromGetter(Color v) => v;
        public Color Change(TweenerCore<Color, Color, ColorOptions> t, Color s, Color e) => new Color(e.r - s.r, e.g - s.g, e.b - s.b, e.a - s.a);
        public Color Add(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public Color Evaluate(TweenerCore<Color, Color, ColorOptions> t, Color s, Color c, float k)
        {
            if (t.plugOptions.alphaOnly)
            {
                var cur = t.getter();
                cur.a = s.a + c.a * k;
                return cur;
            }
            return new Color(s.r + c.r * k, s.g + c.g * k, s.b + c.b * k, s.a + c.a * k);
        }
    }

    /// <summary>Rotations tween their Euler angles; Fast mode takes the shortest way round each axis.</summary>
    internal sealed class QuaternionPlugin : ITweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin I = new QuaternionPlugin();
        public Vector3 FromGetter(Quaternion v) => v.eulerAngles;
        public Vector3 Change(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Vector3 s, Vector3 e)
        {
            if (t.plugOptions.rotateMode != RotateMode.Fast) return e - s;
            return new Vector3(DeltaAngle(s.x, e.x), DeltaAngle(s.y, e.y), DeltaAngle(s.z, e.z));
        }
        public Vector3 Add(Vector3 a, Vector3 b) => a + b;
        public Quaternion Evaluate(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Vector3 s, Vector3 c, float k) => Quaternion.Euler(s + c * k);

        static float DeltaAngle(float from, float to)
        {
            var d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
