// Stand-in for the Unity engine, which can't run here: only the members that src/Assets calls
// and that the host (tests, example) needs to drive the scripts as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 n => new(x, y, z);
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public float magnitude => n.Length();
    /// <summary>
    /// A vector of exactly zero length gives zero here, while Unity gives zero for any length below
    /// 1e-5.
    /// </summary>
    public Vector3 normalized => magnitude == 0 ? zero : this / magnitude;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(N.Vector3.Cross(a.n, b.n));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.n - b.n);
    public static Vector3 operator *(float f, Vector3 a) => new(f * a.n);
    public static Vector3 operator *(Vector3 a, float f) => f * a;
    public static Vector3 operator /(Vector3 a, float f) => new(a.n / f);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion(float x, float y, float z, float w)
{
    public float x = x, y = y, z = z, w = w;
    internal N.Quaternion n => new(x, y, z, w);
    public static Quaternion operator *(Quaternion a, Quaternion b) { var q = a.n * b.n; return new(q.X, q.Y, q.Z, q.W); }
    public override string ToString() => $"({x:F3}, {y:F3}, {z:F3}, {w:F3})";
}

// Unity multiplies column vectors, System.Numerics row vectors: n holds the transpose of Unity's matrix.
public struct Matrix4x4
{
    N.Matrix4x4 n;
    Matrix4x4(N.Matrix4x4 n) { this.n = n; }
    public static Matrix4x4 identity => new(N.Matrix4x4.Identity);
    public Matrix4x4 transpose => new(N.Matrix4x4.Transpose(n));
    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new(b.n * a.n);
    public Vector3 MultiplyVector(Vector3 v) => new(N.Vector3.TransformNormal(v.n, n));
    public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s) =>
        new(N.Matrix4x4.CreateScale(s.n) * N.Matrix4x4.CreateFromQuaternion(q.n) * N.Matrix4x4.CreateTranslation(t.n));
}

public static class Mathf
{
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sqrt(float f) => MathF.Sqrt(f);
}

/// <summary>
/// This is a settable field with a fixed 0.02 default, while Unity's deltaTime is read-only and set
/// by the engine each frame.
/// </summary>
public static class Time { public static float deltaTime = 0.02f; }

public enum Color { white, red }

public static class Debug
{
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = Color.white) => Console.WriteLine($"ray {start} {dir} {color}");
}

public class Transform
{
    public Vector3 position;
    public Quaternion rotation = new(0, 0, 0, 1);
}

public class GameObject
{
    public static readonly List<GameObject> all = new(); // the scene: what Physics.Raycast sees
    public readonly Transform transform = new();
    readonly List<Component> components = new();
    public GameObject() => all.Add(this);
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    /// <summary>
    /// A component with no method of that name is skipped silently, while Unity by default logs an
    /// error when nothing receives the message.
    /// </summary>
    public void SendMessage(string name)
    {
        foreach (var c in components)
            c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
    }
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public class MonoBehaviour : Component { }

public static class Input
{
    public static bool[] mouseButtons = new bool[3];
    public static Vector3 mousePosition;
    public static bool GetMouseButton(int button) => mouseButtons[button];
}

public struct Ray(Vector3 origin, Vector3 direction)
{
    public Vector3 origin = origin, direction = direction.normalized;
}

// Looks along +z; an 800 x 600 pixel screen, 60 degrees high: 300 / tan 30° = 519.6 pixels deep.
public class Camera : Component
{
    public static Camera main;
    /// <summary>
    /// Unlike Unity, the camera's rotation is ignored.
    /// </summary>
    public Ray ScreenPointToRay(Vector3 p) => new(transform.position, new(p.x - 400, p.y - 300, 519.6f));
}

public struct RaycastHit { public Transform transform; public Vector3 point; }

public static class Physics
{
    // Every game object is a sphere of radius 0.5; as in Unity, a ray starting inside one misses it.
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        hit = default;
        float nearest = float.MaxValue;
        foreach (var o in GameObject.all)
        {
            var d = (ray.origin - o.transform.position).n;
            float b = N.Vector3.Dot(d, ray.direction.n), t = -b - MathF.Sqrt(b * b - d.LengthSquared() + 0.25f);
            if (t >= 0 && t < nearest)
            {
                nearest = t;
                hit = new RaycastHit { transform = o.transform, point = ray.origin + t * ray.direction };
            }
        }
        return hit.transform != null;
    }
}
