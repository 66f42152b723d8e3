/*
 * Generic logger that prefixes each message with the name of type T, so each class creates a
 * static instance typed with itself. Every method checks the static AGCore.LogDebug switch before
 * writing through UnityEngine.Debug. The Debug overloads have no Conditional attribute and also
 * prepend the current local time. The other methods carry Conditional("UNITY_EDITOR") and
 * Conditional("DEVELOPMENT_BUILD"), so the compiler removes calls to them, along with the
 * evaluation of their arguments, unless one of those symbols is defined.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[Serializable]
public class AGLog<T> where T : class
{
    /// <summary>
    /// Computed once per closed generic type; for example, AGLog&lt;Cullable&gt; yields "Cullable".
    /// </summary>
    static readonly String ClassName = typeof(T).Name;

    #region Debug

    /// <summary>
    /// Passing a context object lets the Unity console highlight that object when the entry is
    /// selected.
    /// </summary>
    public void Debug(string text, UnityEngine.Object context)
    {
        // The flag is read on every call, so setting AGCore.LogDebug to false at runtime silences
        // output from the next call on.
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.Log($"{DateTime.Now} {ClassName} - [DEBUG] - {text}", context);
        }
    }

    public void Debug(string text)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.Log($"{DateTime.Now} {ClassName} - [DEBUG] - {text}");
        }
    }

    #endregion

    #region Info

    /// <summary>
    /// With several Conditional attributes, a call is kept when any one of the symbols is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Info(string text, UnityEngine.Object context)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.Log($"{ClassName} - [INFO] - {text}", context);
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Info(string text)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.Log($"{ClassName} - [INFO] - {text}");
        }
    }

    #endregion

    #region Warn

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Warning(string text, UnityEngine.Object context)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.LogWarning($"{ClassName} - [WARNING] - {text}", context);
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Warning(string text)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.LogWarning($"{ClassName} - [WARNING] - {text}");
        }
    }

    /// <summary>
    /// The object overload formats its argument through interpolation, so a null argument prints as
    /// empty text.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Warning(object text)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.LogWarning($"{ClassName} - [WARNING] - {text}");
        }
    }

    #endregion

    #region Error

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Error(string text, UnityEngine.Object context)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.LogError($"{ClassName} - [ERROR] - {text}", context);
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Error(string text)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.LogError($"{ClassName} - [ERROR] - {text}");
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Error(object text)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.LogError($"{ClassName} - [ERROR] - {text}");
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Exception(Exception exception)
    {
        if (AGCore.LogDebug)
        {
            // The message comes first, followed by the full exception string, which adds the
            // exception type and stack trace.
            UnityEngine.Debug.LogError($"{ClassName} - [ERROR] - Exception msg:{exception.Message}. Exception:{exception}");
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Exception(Exception exception, UnityEngine.Object context)
    {
        if (AGCore.LogDebug)
        {
            UnityEngine.Debug.LogError($"{ClassName} - [ERROR] - Exception msg:{exception.Message}. Exception:{exception}", context);
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void AssertFormat(bool condition, string format, params object[] args)
    {
        if (!AGCore.LogDebug)
        {
            return;
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void LogAssertion(string msg)
    {
        if (!AGCore.LogDebug)
        {
            return;
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    public void Assert(bool condition, object message)
    {
        if (!AGCore.LogDebug)
        {
            return;
        }
    }

    #endregion
}
