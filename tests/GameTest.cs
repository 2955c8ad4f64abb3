using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>
/// Every test starts the game as the start does (MainMenu loaded through the same scene builders), from
/// cleared preferences in a folder of its own, with the game's statics as they were at the first start.
/// </summary>
[Collection("engine")]
public abstract class GameTest : IDisposable
{
    static readonly List<(FieldInfo field, object value)> statics = typeof(GamePreferences).Assembly.GetTypes()
        .Where(t => t.Namespace == null)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToList();

    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        UnityPurchasing.ResetForTests();
        Appodeal.ResetForTests();
        Analytics.events.Clear();
        Restart();
    }

    /// <summary>Starts the program again on the same saved preferences.</summary>
    protected void Restart()
    {
        foreach (var (field, value) in statics) field.SetValue(null, value);
        Host.Reset(dataPath);
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Frames(2);
    }

    /// <summary>Saved progress: the last station opened and the missions done in each station.</summary>
    protected static void Progress(params int[] missionsDone)
    {
        GamePreferences.preferences.SaveCurrentStationUnlocked(missionsDone.Length - 1);
        for (int i = 0; i < missionsDone.Length; i++) GamePreferences.preferences.SaveStationMissionCompleted(i, missionsDone[i]);
    }

    protected static void LoadMap()
    {
        SceneManager.LoadScene("Map");
        Frames(30);
    }

    /// <summary>Starts a race as the map and garage set it (mission 1 of the station), with the first vehicle, through the async load.</summary>
    protected static void StartRace(StationManager.MissionEntry.MissionType type, int obstacles = 0, int seconds = 0, int payout = 200, int station = 1)
    {
        GamePreferences.preferences.selectedVehicle = Scenes.VehiclePrefabs()[0];
        StationManager.SELECTED_STATION = station;
        StationManager.SELECTED_MISSION = 1;
        StationManager.selectedMission = new StationManager.MissionEntry { missionType = type, payout = payout, obstaclesCount = obstacles, timeLimit = seconds };
        GameStateManager.manager.LaunchPlayScene();
        Frames(90);
    }

    public void Dispose()
    {
        Host.Reset(dataPath);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    protected static void Frames(int count) => Host.Frames(count);
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static GameObject Find(string path) => Host.Find(path) ?? throw new ArgumentException("no active object at " + path);
    protected static T Get<T>(string path) => Find(path).GetComponent<T>();
    protected static string Text(string path) => Get<Text>(path).text;
    protected static string ScreenText => Program.Screen();
    protected static bool Shown(string path) => Host.Find(path) != null;

    /// <summary>The other body enters the trigger and stays in it (the solver's contact, every physics step).</summary>
    protected static void Stay(GameObject target, GameObject other)
    {
        Host.Send(target, "OnTriggerEnter2D", other);
        Host.Send(target, "OnTriggerStay2D", other);
    }

    /// <summary>The vehicle reaches the finish mark and drives through its trigger.</summary>
    protected static void CrossFinish()
    {
        var vehicle = Find("Vehicle").transform;
        vehicle.position = new Vector3(Find("Level/Finish").transform.position.x, vehicle.position.y);
        Frames(1);
        Host.Send(Find("Level/Finish"), "OnTriggerEnter2D", vehicle.gameObject);
        Frames(90);
    }

    /// <summary>Taps the active button at the path, then lets the frames run.</summary>
    protected static void Tap(string path, int frames = 30)
    {
        Host.Click(Get<Button>(path));
        Frames(frames);
    }
}
