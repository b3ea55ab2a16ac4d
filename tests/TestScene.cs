// Shared by the tests: a fresh data folder, the start's scene built through the same code as `dotnet run --project host`,
// frames, and the player's commands (Program.Run / Program.Click, as typed at the start).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestScene
{
    [ModuleInitializer]
    internal static void UseOwnDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "drift-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
    }

    /// <summary>A new start of the game: everything destroyed, the saved prefs kept or wiped, the scene built and woken.</summary>
    public static void Start(bool keepPrefs = false)
    {
        Engine.Reset();
        PoolManager.DisposeAll();
        if (!keepPrefs) PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        PlayerPrefs.Reload();
        Engine.SceneBuilder = SceneBuilder.Build;
        Engine.LoadFirstScene();
        Frames(3);
    }

    /// <summary>A first start with the daily reward claimed: the home screen.</summary>
    public static void StartAtHome()
    {
        Start();
        Engine.Run(2.1f);
        Assert.True(Program.Click("ClaimReward", "OnTouch_MainButton"));
        Until(() => Shown("HomeMenu"));
    }

    /// <summary>From a first start: claims the daily reward, then Play and the pre-start tap.</summary>
    public static void StartPlaying()
    {
        StartAtHome();
        Assert.True(Program.Click("Play", "OnPlayButtonClick"));
        Assert.True(Program.Click("TapToStart", "OnClickPlay"));
        Frames(1);
        Assert.Equal(states.PLAY, GameplayController.instance.state);
    }

    public static void Frames(int n) => Program.Frames(n);

    /// <summary>Runs frames until the condition holds; fails after the given game seconds.</summary>
    public static void Until(Func<bool> condition, float seconds = 20f)
    {
        for (int i = 0; i < seconds / 0.02f; i++)
        {
            if (condition()) return;
            Engine.Step();
        }
        Assert.True(condition(), "condition not reached in " + seconds + " s");
    }

    /// <summary>The car overlaps a sling point it can catch: a press now attaches the sling.</summary>
    public static bool SlingPointInReach()
    {
        Car car = Car.Instance;
        var point = Get<Transform>(car, "_slingPoint");
        return Get<bool>(car, "isDetectedSlingPoint") && point != null
            && Vector2.Distance(car.transform.position, point.position) <= Get<float>(car, "_radiusSlingPointMax");
    }

    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public static bool Shown(string name) => Find(name) != null;

    public static T Get<T>(object target, string field) =>
        (T)SceneBuilder.Field(target.GetType(), field).GetValue(target);

    public static void Set(object target, string field, object value) => SceneBuilder.Set(target, field, value);

    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

    /// <summary>What the action writes to the console.</summary>
    public static string Out(Action act)
    {
        var w = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(w);
        try { act(); } finally { Console.SetOut(old); }
        return w.ToString();
    }
}
