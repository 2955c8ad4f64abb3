/*
 * Sends custom events through Unity Analytics, each built as a string-keyed dictionary and flushed
 * right after it is sent. The first instance is kept in a static slot for callers. The gem-pack
 * event also reads progress from GamePreferences to report how far the player had got.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour {

    public static AnalyticsManager instance;

    private void Awake()
    {
        // Only the first AnalyticsManager to wake claims the static slot; later ones stay alive
        // but are not reachable through instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Raised when mission completed.
    /// </summary>
    /// <param name="stationNumber">Station number.</param>
    /// <param name="missionNumber">Mission number.</param>
    /// <param name="attemptsTaken">Attempts taken.</param>
    public void OnMissionCompleted(int stationNumber, int missionNumber, int attemptsTaken)
    {
        print("Mission completed analytic dispatched!");
        string eventName = "MissionCompleted";
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("station", stationNumber);
        dict.Add("mission", missionNumber);
        dict.Add("attempts", attemptsTaken);

        Analytics.CustomEvent(eventName, dict);
        // Flushing right away pushes the queued event out instead of leaving it for the next
        // automatic send.
        Analytics.FlushEvents();
    }

    /// <summary>
    /// Raised when the gem pack purchased.
    /// </summary>
    public void OnGemPackPurchased(int gemPackIndex)
    {
        // The event is sent only while preferences report that ads are not removed.
        if (!GamePreferences.preferences.IsAdsRemoved())
        {
            // The unlocked value is treated as zero-based: a stored 1 gives 2 stations, and the
            // completed missions of stations 0 and 1 are added up.
            int actualStationNumber = GamePreferences.preferences.GetCurrentStationUnlocked() + 1;
            int actualMissionsNumber = 0;

            for (int i = 0; i < actualStationNumber; i++)
                actualMissionsNumber += GamePreferences.preferences.GetStationMissionCompleted(i);

            print("Performed first purchase at stations unlocked: " + actualStationNumber + " and missions completed: " + actualMissionsNumber);

            string eventName = "FirstGemPackPurchase";
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("stationsUnlocked", actualStationNumber);
            dict.Add("missionsCompleted", actualMissionsNumber);
            // The pack index is reported one-based, so index 0 is sent as 1.
            dict.Add("gemPack", gemPackIndex + 1);

            Analytics.CustomEvent(eventName, dict);
            Analytics.FlushEvents();
        }
        
    }
}
