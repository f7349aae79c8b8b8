using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through player/'s scene and types commands into it.</summary>
static class Play
{
    public static string saveDir;

    /// <summary>A first launch on a new save, or a relaunch on the save of the last one.</summary>
    public static void Start(bool keepSave = false)
    {
        if (!keepSave)
        {
            saveDir = Path.Combine(Path.GetTempPath(), "arena-test-" + Guid.NewGuid().ToString("N"));
            PurchaseManager.isNoAds = false;
        }
        Application.persistentDataPath = saveDir;
        StandardPurchasingModule.Instance().pays = false;
        UnityEngine.Random.InitState(7);
        Scene.Build();
        Engine.Frame();
    }

    public static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines) Program.Command(line, output);
        return output.ToString();
    }

    public static T Live<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).FirstOrDefault();
    public static CarsController Cars => Live<CarsController>();
    public static GameState State => GameManager.Instance.gameState;

    /// <summary>Runs frames until the condition holds, failing after the given game seconds.</summary>
    public static void Until(Func<bool> condition, float seconds = 30)
    {
        float end = Time.time + seconds;
        while (!condition())
        {
            Assert.True(Time.time < end, "timed out waiting");
            Engine.Frame();
        }
    }

    /// <summary>From the waiting screen to play in the normal mode.</summary>
    public static void StartRound()
    {
        Run("press WaitingUI.StartAction");
        Until(() => State == GameState.GameStatePlaying);
    }
}
