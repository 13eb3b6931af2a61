// Stand-in for the game engine's value types and maths (UnityEngine), not the engine: only what
// src/ calls, in 2D with no rotation. See shared/engine-standin.md.
using System;

namespace UnityEngine;

/// <summary>
/// Provides small 2D value types without rotation. Records compare exactly here, unlike Unity's
/// vector ==, which allows a tiny tolerance.
/// </summary>
public record struct Vector2(float x, float y)
{
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => a + b * -1;
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
}

public record struct Vector3(float x, float y, float z)
{
    public Vector3(float x, float y) : this(x, y, 0) { }

    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color white => new Color(1, 1, 1, 1);
    public static Color yellow => new Color(1, 1, 0, 1);

    public static Color Lerp(Color x, Color y, float t) =>
        new Color(x.r + (y.r - x.r) * Mathf.Clamp01(t), x.g + (y.g - x.g) * Mathf.Clamp01(t), x.b + (y.b - x.b) * Mathf.Clamp01(t), x.a + (y.a - x.a) * Mathf.Clamp01(t));

    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

// World to local of a transform: its position and scale, no rotation.
public struct Matrix4x4
{
    internal Vector3 position, scale;

    public Vector3 MultiplyVector(Vector3 v) => new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z);
    public Vector3 MultiplyPoint(Vector3 p) => MultiplyVector(p - position);
}

// A screen rect in pixels, from the bottom left.
public record struct Rect(float x, float y, float width, float height)
{
    public bool Contains(Vector3 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    /// <summary>
    /// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which returns
    /// one of the bounds.
    /// </summary>
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Clamp(value, 0, 1);
}

public static class Random
{
    static System.Random random = new System.Random();

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}
