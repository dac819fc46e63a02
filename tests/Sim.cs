using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene through the start, as a player does, in a fresh data folder and with the game's
/// static fields as a new process has them; Run types commands and returns what was printed.
/// </summary>
public static class Sim
{
    private static readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
    private static StringWriter output;

    static Sim()
    {
        foreach (Type type in typeof(App).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
        }
    }

    /// <summary>A new start of the program; keepData starts it again on the same data folder.</summary>
    public static string Start(string scene, bool keepData = false, int seed = 1)
    {
        if (!keepData || Environment.GetEnvironmentVariable("GAME_DATA") == null)
            Environment.SetEnvironmentVariable("GAME_DATA", Directory.CreateTempSubdirectory("game").FullName);
        foreach (var s in statics) s.Key.SetValue(null, s.Value);
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        output = new StringWriter();
        Console.SetOut(output);
        Program.Load(scene);
        return Take();
    }

    public static string Run(params string[] lines)
    {
        foreach (string line in lines) Program.Execute(line);
        return Take();
    }

    /// <summary>Gameplay with the tutorial closed.</summary>
    public static string Play()
    {
        Start("Gameplay");
        return Run("wait 0.5", "click TutorialClose");
    }

    public static T Get<T>(string name) where T : Component
    {
        return Engine.Objects.First(g => g.name == name).GetComponent<T>();
    }

    public static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    private static string Take()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        Assert.DoesNotContain("Exception", text);
        return text;
    }
}
