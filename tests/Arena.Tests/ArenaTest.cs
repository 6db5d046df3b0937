/*
 * Base class for the arena tests: xUnit builds a new instance for each test, so each test seeds
 * Random with 5, subscribes Log and builds its own Session. It then drives the session with text
 * commands through Run and reads it back from Show's lines, from named objects and from prefab
 * spawns. Dispose runs after the test body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// Starts the arena as the host does and fails the test on any exception that the game logs.
public abstract class ArenaTest : IDisposable
{
    protected readonly Session game;
    readonly List<string> errors = new List<string>();

    protected ArenaTest()
    {
        // Seeding comes before the Session is built, so random draws made while it starts up
        // repeat on every run as well.
        UnityEngine.Random.InitState(5);
        Application.logMessageReceived += Log;
        game = new Session();
    }

    void Log(string condition, string stackTrace, LogType type)
    {
        // Only exceptions are collected; logged errors and warnings let the test pass.
        if (type == LogType.Exception) errors.Add(condition + "\n" + stackTrace);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        // Runs after the test's own assertions, so a logged exception fails a test that otherwise
        // passed.
        Assert.Empty(errors);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) game.Run(command);
    }

    protected string Shown(string prefix)
    {
        return game.Show().Split('\n').First(line => line.StartsWith(prefix));
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static Stats Stats { get { return Get<Stats>("player"); } }
    protected static PlayerControl Player { get { return Get<PlayerControl>("player"); } }

    protected static T Spawn<T>(Transform prefab, float x, float z) where T : Component
    {
        return ((Transform)UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0f, z), Quaternion.identity)).GetComponent<T>();
    }

    protected static float HealthBar(MovingEnemy enemy)
    {
        return enemy.healthbar.GetComponent<UnityEngine.UI.Scrollbar>().size;
    }
}
