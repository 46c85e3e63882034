using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's assets and scenes afresh for each test, and fails the test on any exception
/// or error that the game logs.
/// </summary>
public abstract class Play : IDisposable
{
    readonly List<string> errors = new List<string>();

    protected Play()
    {
        UnityEngine.Random.InitState(1);
        Game.Build();
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error) errors.Add(condition);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Assert.Empty(errors);
    }

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines) Commands.Do(line, TextWriter.Null);
    }

    protected static GameObject Find(string name) => Commands.Find(name);
    protected static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    protected static Image Image(string name) => Find(name).GetComponent<Image>();
    protected static AudioSource Sound(string name) => Find(name).GetComponent<AudioSource>();

    /// <summary>Runs frames until the condition holds, for at most seconds of game time.</summary>
    protected static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.05f) Host.Run(0.05f);
        return condition();
    }

    /// <summary>Boots, opens the ready screen, moves next times and starts the fight.</summary>
    protected static void StartFight(int next = 0)
    {
        Host.Boot("Boot");
        Do("wait 1", "click StartButton", "wait 1");
        for (int i = 0; i < next; i++) Do("click NextButton");
        Do("click ReadyStartButton", "wait 2");
    }

    /// <summary>The enemies out of the pool, fighting.</summary>
    protected static List<EnemyBase> Enemies() => PoolTool.GetInstance().GetComponentsInChildren<EnemyBase>().ToList();

    /// <summary>Plays on, standing still; at each skill pick takes Card1, or confirms with none chosen.</summary>
    protected static bool PlayUntil(Func<bool> condition, bool takeCards, float seconds = 240)
    {
        return Until(() =>
        {
            if (Find("ConfirmButton") != null) Do(takeCards ? "click Card1" : "wait 0", "click ConfirmButton");
            return condition();
        }, seconds);
    }
}
