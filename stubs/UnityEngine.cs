// Stand-in for Unity's UnityEngine: only what the rover script uses, so that it builds and runs outside the engine.
using System;

namespace UnityEngine;

public enum Space { World, Self }

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
}

// No parents and one axis of turn, so World and Self are the same.
public class Transform
{
    public Vector3 position;
    public Vector3 eulerAngles;
    public void Translate(Vector3 translation, Space relativeTo) => position += translation;
    /// <summary>
    /// Angles grow past 360 here, unlike Unity, which wraps them.
    /// </summary>
    public void Rotate(Vector3 eulers, Space relativeTo) => eulerAngles += eulers;
}

public class MonoBehaviour
{
    public Transform transform { get; } = new Transform();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
