/*
 * Logger for one type that can be called from any thread. It adds the type's name in front of each
 * message and passes it to the AGThreadLogManager singleton's queue instead of writing it
 * directly. Messages are dropped while no manager instance exists.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class AGThreadLog<T> where T : class
{
    /// <summary>
    /// Computed once for each closed type, for example "MockAchievements" for
    /// AGThreadLog&lt;MockAchievements&gt;.
    /// </summary>
    private static readonly string ClassName = typeof(T).Name;

    public void Debug(string text)
    {
        // Uses the Unity object truth test, which is false for a null or destroyed instance.
        if (!AGSingletonMonoBehaviour<AGThreadLogManager>.Instance)
            return;

        AGSingletonMonoBehaviour<AGThreadLogManager>.Instance.Debug($"{ClassName} - {text}");
    }

    public void Info(string text)
    {
        if (!AGSingletonMonoBehaviour<AGThreadLogManager>.Instance)
            return;

        AGSingletonMonoBehaviour<AGThreadLogManager>.Instance.Info($"{ClassName} - {text}");
    }

    public void Warning(string text)
    {
        if (!AGSingletonMonoBehaviour<AGThreadLogManager>.Instance)
            return;

        AGSingletonMonoBehaviour<AGThreadLogManager>.Instance.Warning($"{ClassName} - {text}");
    }

    public void Error(string text)
    {
        if (!AGSingletonMonoBehaviour<AGThreadLogManager>.Instance)
            return;

        AGSingletonMonoBehaviour<AGThreadLogManager>.Instance.Error($"{ClassName} - {text}");
    }
}
