/*
 * Static Debug class in the global namespace; for global-namespace code that also imports
 * UnityEngine, simple name lookup finds this type before the one brought in by the using
 * directive. Log and LogFormat send their text to an AGLog at debug level. The info, warning,
 * error, exception and assertion methods are marked Conditional and have empty bodies, so they
 * write nothing in any build. DrawRay and DrawLine forward to Unity only in editor or development
 * builds, while isDebugBuild and Break always forward.
 */
using System;
using System.Diagnostics;

public static class Debug
{
    private static readonly AGLog<AgDebug> _log = new AGLog<AgDebug>();
    
    /// <summary>
    /// Calls are compiled out unless the calling code defines UNITY_EDITOR or DEVELOPMENT_BUILD,
    /// and then the arguments are not evaluated; even where calls stay, the body is empty.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogInfo(string msg)
    {
    }
    
    public static void Log(string msg)
    {
        _log.Debug(msg);
    }
    
    /// <summary>
    /// A null obj logs null instead of throwing.
    /// </summary>
    public static void Log(object obj)
    {
        _log.Debug(obj?.ToString());
    }
    
    public static void Log(object msg, UnityEngine.Object context)
    {
        // Unlike Log(object), a null msg throws NullReferenceException here.
        _log.Debug(msg.ToString(), context);
    }

    public static void LogFormat(string format, params object[] args)
    {
        // string.Format throws FormatException when a placeholder has no argument, for example
        // "{1}" with only one argument.
        _log.Debug(string.Format(format, args));
    }

    public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
    {
        _log.Debug(string.Format(format, args), context);
    }

    /// <summary>
    /// Like LogInfo, these overloads discard their arguments, so warnings and errors routed through
    /// this class never reach the log.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarning(string msg)
    {
    }
    
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarning(object msg)
    {
    }
    
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarning(Exception exception)
    {
    }
    
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarning(object msg, UnityEngine.Object context)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogError(string msg)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogError(object msg)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarningFormat(string format, params object[] args)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogError(object msg, UnityEngine.Object context)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogError(Exception exception)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogErrorFormat(string format, params object[] args)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
    {
    }

    /// <summary>
    /// The exception is neither logged nor rethrown; a caller that only logs it here continues as
    /// if nothing happened.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogException(Exception exception)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogException(Exception exception, UnityEngine.Object context)
    {
    }

    /// <summary>
    /// Unlike the log methods, these bodies do call Unity, so rays and lines appear in editor and
    /// development builds and the calls disappear elsewhere.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir)
    {
        UnityEngine.Debug.DrawRay(start, dir);
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color)
    {
        UnityEngine.Debug.DrawRay(start, dir, color);
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color, float duration)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration);
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color)
    {
        UnityEngine.Debug.DrawLine(start, end, color);
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float duration)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration);
    }

    /// <summary>
    /// A false condition is never reported, because the body is empty.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void AssertFormat(bool condition, string format, params object[] args)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void LogAssertion(string msg)
    {
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public static void Assert(bool condition, object message)
    {
    }

    /// <summary>
    /// Not conditional, so it is available in every build and reads Unity's flag each time.
    /// </summary>
    public static bool isDebugBuild => UnityEngine.Debug.isDebugBuild;

    public static void Break()
    {
        // Not Conditional, so calls stay in every build and go straight to
        // UnityEngine.Debug.Break.
        UnityEngine.Debug.Break();
    }
}
