/*
 * Replaces Unity's logging and drawing calls with empty methods of the same signatures, so
 * existing calls still compile but output nothing. Declared in the global namespace, it takes
 * precedence over UnityEngine.Debug brought in by file-level using directives. The Object alias
 * settles the clash between System.Object and UnityEngine.Object. Conditional("RELEASE") removes
 * each call at compile time unless RELEASE is defined, and even when kept the bodies are empty.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// <para>取代 UnityEngine.Debug 的空實作，所有呼叫皆不輸出任何內容。</para>
/// </summary>
public static class Debug
{
    [Conditional("RELEASE")]
    public static void Break() { }

    [Conditional("RELEASE")]
    public static void ClearDeveloperConsole() { }

    [Conditional("RELEASE")]
    public static void DebugBreak() { }

    /// <summary>
    /// Overloads match Unity's DrawLine and DrawRay parameter lists so every existing call form
    /// still binds here.
    /// </summary>
    [Conditional("RELEASE")]
    public static void DrawLine(Vector3 start, Vector3 end) { }

    [Conditional("RELEASE")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

    [Conditional("RELEASE")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

    [Conditional("RELEASE")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

    [Conditional("RELEASE")]
    public static void DrawRay(Vector3 start, Vector3 dir) { }

    [Conditional("RELEASE")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

    [Conditional("RELEASE")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

    [Conditional("RELEASE")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

    /// <summary>
    /// Arguments of a removed call are not evaluated either, so message-building expressions cost
    /// nothing when RELEASE is undefined.
    /// </summary>
    [Conditional("RELEASE")]
    public static void Log(object message) { }

    [Conditional("RELEASE")]
    public static void Log(object message, Object context) { }

    [Conditional("RELEASE")]
    public static void LogError(object message) { }

    [Conditional("RELEASE")]
    public static void LogError(object message, Object context) { }

    [Conditional("RELEASE")]
    public static void LogException(Exception exception) { }

    [Conditional("RELEASE")]
    public static void LogException(Exception exception, Object context) { }

    [Conditional("RELEASE")]
    public static void LogWarning(object message) { }

    [Conditional("RELEASE")]
    public static void LogWarning(object message, Object context) { }
}
