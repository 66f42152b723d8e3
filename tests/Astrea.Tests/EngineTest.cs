using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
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

    /// <summary>A restart of the program: every object gone, caches and the game's static state cleared; what was saved to disk stays.</summary>
    protected static void Restart()
    {
        EngineLoop.Reset();
        SceneContent.ForgetAssets();
        ResetStatics(typeof(Astrea.Setup).Assembly);
    }

    static Dictionary<FieldInfo, object> staticsAtStart;

    /// <summary>The game's static fields as a new process has them: each type's initial values, taken once at the first start.</summary>
    static void ResetStatics(Assembly assembly)
    {
        if (staticsAtStart == null)
        {
            staticsAtStart = new Dictionary<FieldInfo, object>();
            foreach (Type type in assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) staticsAtStart[f] = f.GetValue(null);
            }
            return;
        }
        foreach (KeyValuePair<FieldInfo, object> field in staticsAtStart) field.Key.SetValue(null, field.Value);
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
