// Stand-in for the game engine's camera, input, rendering and 2D physics (UnityEngine), not the
// engine: nothing is drawn, and physics is plain (see shared/engine-standin.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

// Orthographic, over a screen of Screen.width x Screen.height pixels.
public class Camera : Behaviour
{
    public float orthographicSize = 5;
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    Matrix4x4 view => new Matrix4x4 { position = transform.position, scale = new Vector3(orthographicSize * 2 * Screen.width / Screen.height, orthographicSize * 2, 1) };

    public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + Vector3.Scale(view.scale, new Vector3(p.x / Screen.width - 0.5f, p.y / Screen.height - 0.5f, p.z));

    public Vector3 WorldToViewportPoint(Vector3 p) => view.MultiplyPoint(p) + new Vector3(0.5f, 0.5f);
}

public static class Screen
{
    public static int width = 1024, height = 512;
}

// Holds what the host set.
public static class Input
{
    public static Vector3 mousePosition;
    public static Vector2 mouseScrollDelta;
    public static bool[] mouseButtons = new bool[3];

    public static bool GetMouseButton(int button) => mouseButtons[button];
}

public static class Debug
{
    public static void DrawLine(Vector3 start, Vector3 end, Color color) => Console.WriteLine($"DrawLine {start} -> {end} {color}");

    public static void LogException(Exception exception, Object context) => Console.WriteLine($"{exception.GetType().Name} in {context.name}: {exception.Message}");
}

public struct LayerMask
{
    // Host side: the layer names of the project's settings.
    public static string[] names = new string[32];

    public static string LayerToName(int layer) => names[layer];
}

public class Renderer : Component
{
}

public class SpriteRenderer : Renderer
{
    public Color color = Color.white;
}

public class LineRenderer : Renderer
{
    public Color startColor, endColor;
    Vector3[] positions = new Vector3[0];

    public int positionCount
    {
        get => positions.Length;
        set => Array.Resize(ref positions, value);
    }

    public void SetPositions(Vector3[] p) => positions = p.Take(positionCount).ToArray();

    public int GetPositions(Vector3[] p)
    {
        positions.CopyTo(p, 0);
        return positionCount;
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;

    // One 0.02 s physics step of the force on a unit mass.
    public void AddForce(Vector2 force) => velocity += force * 0.02f;
}

public abstract class Collider2D : Behaviour
{
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
    static Collider2D pressed, hit;
    static bool wasDown;
    Rigidbody2D body => GetComponentInParent<Rigidbody2D>();

    // Within this much of the point, in x and y.
    internal abstract bool Contains(Vector2 p, float margin = 0);

    // Bodies move by their velocity; circles that start to overlap, one of them on a body, send
    // OnTriggerEnter2D to each side's object and its body's object.
    internal static void Step()
    {
        foreach(var b in Object.FindObjectsOfType<Rigidbody2D>())
            b.transform.localPosition += b.velocity * Time.deltaTime;
        var circles = Object.FindObjectsOfType<CircleCollider2D>();
        var now = new HashSet<(Collider2D, Collider2D)>();
        foreach(var a in circles)
            foreach(var b in circles.SkipWhile(c => c != a).Skip(1))
                if((a.body || b.body) && a.Contains(new Vector2(b.transform.position.x, b.transform.position.y), b.radius * b.transform.lossyScale.x) && now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    a.Enter(b);
                    b.Enter(a);
                }
        touching = now;
    }

    void Enter(Collider2D other)
    {
        gameObject.SendMessage("OnTriggerEnter2D", other);
        if(body && body.gameObject != gameObject)
            body.gameObject.SendMessage("OnTriggerEnter2D", other);
    }

    // The collider under the pointer as button 0 goes down or up, before the frame's scripts run.
    internal static void Aim()
    {
        hit = null;
        if(Input.GetMouseButton(0) == wasDown)
            return;
        var p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        hit = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.Contains(new Vector2(p.x, p.y)));
    }

    // A button-0 press and release over the same collider sends OnMouseUpAsButton to its object.
    internal static void Click()
    {
        var down = Input.GetMouseButton(0);
        if(down && !wasDown)
            pressed = hit;
        else if(wasDown && !down && hit && hit == pressed)
            hit.gameObject.SendMessage("OnMouseUpAsButton");
        wasDown = down;
    }
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;

    internal override bool Contains(Vector2 p, float margin = 0) =>
        new Vector2(transform.position.x - p.x, transform.position.y - p.y).magnitude < radius * transform.lossyScale.x + margin;
}

public class EdgeCollider2D : Collider2D
{
    public Vector2[] points = new Vector2[0];
    public float edgeRadius;

    // Within edgeRadius of one of its segments.
    internal override bool Contains(Vector2 p, float margin = 0)
    {
        var (o, s) = (transform.position, transform.lossyScale);
        var w = points.Select(q => new Vector2(o.x + q.x * s.x - p.x, o.y + q.y * s.y - p.y)).ToArray();
        return w.Zip(w.Skip(1), (a, b) => (a + (b - a) * Mathf.Clamp01(-Vector2.Dot(a, b - a) / Vector2.Dot(b - a, b - a))).magnitude).Any(d => d <= edgeRadius);
    }
}
