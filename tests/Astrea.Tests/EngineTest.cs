using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the tests: each starts the program afresh (the engine stand-in reset, no assets loaded) with its own data
/// folder, so saves and player prefs of one test never reach another.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataFolder;

    protected EngineTest()
    {
        DataFolder = Path.Combine(Path.GetTempPath(), "astrea-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("ASTREA_DATA", DataFolder);
        Restart();
    }

    /// <summary>A restart of the program: every object gone, caches cleared; what was saved to disk stays.</summary>
    protected static void Restart()
    {
        EngineLoop.Reset();
        SceneContent.ForgetAssets();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
