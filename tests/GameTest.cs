using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts the game as the host does, in a fresh data folder, with the game's statics back at their
/// initial values (Unity starts every run with a fresh domain).
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath;

    protected GameTest()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "bird-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Restart();
    }

    /// A new run of the game: objects, engine state and statics are reset, the data folder stays.
    protected void Restart(float seconds = 4f)
    {
        Engine.Reset();
        GooglePlayGames.StandIn.Reset();
        ResetStatics();
        UnityEngine.Random.seed = 1;
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Run(seconds);
    }

    // The game's statics as their initializers left them, taken once before any test runs.
    static readonly List<(FieldInfo field, object value)> initialStatics = TakeStatics(typeof(DataScript).Assembly);

    static List<(FieldInfo, object)> TakeStatics(Assembly assembly)
    {
        var list = new List<(FieldInfo, object)>();
        foreach (Type type in assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly)
                    list.Add((field, field.GetValue(null)));
        }
        return list;
    }

    // Collections are copied, so what one test adds to a list is not there in the next.
    static void ResetStatics()
    {
        foreach (var (field, value) in initialStatics)
            field.SetValue(null, value is Array array ? array.Clone()
                : value is ICollection && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), value) : value);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static void Click(string name) { Engine.Click(Find(name)); Engine.Step(); }

    /// A later launch (a save past its first round, the rate prompt already asked), so the game opens on the
    /// main menu; what it printed on the way is cleared.
    protected void ToMenu(Action setup = null)
    {
        DataScript.roundCount = 1;
        DataScript.askedForRating = true;
        setup?.Invoke();
        DataScript.instance.SaveImmediate();
        Restart();
        Engine.printed.Clear();
    }

    protected static string Printed => string.Join("\n", Engine.printed);

    /// Runs the round while every circle that comes near the bird is lifted out of its way (which circles come
    /// follows the clock-seeded draws, and the untouched bird hovers where they fall).
    protected static void RunClearOfCircles(float seconds)
    {
        for (int i = 0, n = (int)Math.Round(seconds / Engine.frameTime); i < n; i++)
        {
            foreach (var c in GameObject.FindGameObjectsWithTag("Circle"))
                if (Vector3.Distance(c.transform.position, DataScript.leafScript.transform.position) < 3) c.transform.position += Vector3.up * 20;
            Engine.Step();
        }
    }

    /// A yellow circle in play (not pooled, not dying, not caught), waiting for one to come; null if the round ends first.
    protected static Circle YellowInPlay()
    {
        for (int i = 0; i < 300 && !PanelInGame.gameOver; i++)
        {
            Circle found = GameObject.FindGameObjectsWithTag("Circle").Select(g => g.GetComponent<Circle>())
                .FirstOrDefault(c => c.type == 0 && !c.pooled && !c.die && !c.caughtByMe && !c.caughtByOpponent);
            if (found != null) return found;
            Engine.Run(0.1f);
        }
        return null;
    }

    /// A yellow circle in play falls through the ground: the round ends (if it hasn't yet), whatever bird flies.
    protected static void MissACircle()
    {
        Circle c = YellowInPlay();
        if (c != null)
        {
            Vector3 ground = Find("Ground").transform.position;
            c.transform.position = ground; Engine.Run(0.1f);
            c.transform.position = ground + Vector3.down * 3; Engine.Run(0.1f);
        }
        Assert.True(PanelInGame.gameOver);
        Engine.Run(1.5f); // the results panel takes clicks once it is up
    }

    /// Runs the steps on a task bounded by a minute of wall-clock time: a frame that never ends fails the test.
    protected static void WithinAMinute(Action steps)
    {
        var task = System.Threading.Tasks.Task.Run(steps);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => task.IsCompleted, TimeSpan.FromMinutes(1)), "a frame never ended");
        Assert.Null(task.Exception);
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
