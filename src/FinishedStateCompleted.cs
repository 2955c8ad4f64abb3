/*
 * Runs the win path. It raises the saved unlocked station and completed mission without ever
 * lowering them, and it counts the attempt and reports analytics for every mission except 6. It
 * adds the mission payout on top of the shared summary and saves the combined coins. It also flags
 * a station reward after mission 5. Next returns to the map, and the double-coins button requests
 * a rewarded video for the completed placement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinishedStateCompleted : FinishedState 
{
    public TaskManager taskManager;
    public AudioSource applause;

    /// <summary>
    /// This overload takes no reason. It passes "SUCCESSFULLY" to the two-argument base Initialize.
    /// </summary>
    public void Initialize(FinishedDialogue callback)
	{
		this.isCompletedState = true;

    	if (GamePreferences.preferences.isSoundOn) 
		{
			GetComponent<AudioSource> ().Play ();
            applause.PlayDelayed(0.3f);
		}

		if (GamePreferences.preferences.GetCurrentStationUnlocked() < StationManager.SELECTED_STATION-1)
		{
			GamePreferences.preferences.SaveCurrentStationUnlocked (StationManager.SELECTED_STATION-1);
		}

		if (StationManager.SELECTED_MISSION != 6) 
		{
			GamePreferences.preferences.MissionAttempted (StationManager.SELECTED_STATION, StationManager.SELECTED_MISSION);
			int attemptsTaken = GamePreferences.preferences.GetMissionAttempts (StationManager.SELECTED_STATION, StationManager.SELECTED_MISSION);

			AnalyticsManager.instance.OnMissionCompleted (StationManager.SELECTED_STATION, StationManager.SELECTED_MISSION, attemptsTaken);

			print ("Station completed: " + StationManager.SELECTED_STATION +
				   " mission completed: " + StationManager.SELECTED_MISSION +
				   " attempts taken: " + attemptsTaken);

			// Completion is stored under the station index minus one, while attempts use the raw
			// SELECTED_STATION; like the station, it is never lowered.
			if (GamePreferences.preferences.GetStationMissionCompleted(StationManager.SELECTED_STATION - 1) < StationManager.SELECTED_MISSION)
				GamePreferences.preferences.SaveStationMissionCompleted(
					StationManager.SELECTED_STATION - 1, 
					StationManager.SELECTED_MISSION);
		}

		string status = "SUCCESSFULLY";
		// A null selectedMission falls back to the TaskManager's testMission, so entry.payout
		// below still has a mission to read.
		StationManager.MissionEntry entry = StationManager.selectedMission;

		if (StationManager.selectedMission == null) 
		{
			print ("Mission is null: TESTING MODE");
			entry = this.taskManager.testMission;
		}

		if (StationManager.SELECTED_MISSION == 6) 
		{
			mission.Initialize ("FREERIDE BONUS", entry.payout);
		}
		else 
		{
			mission.Initialize ("FINISHED", entry.payout);
		}

		if (StationManager.SELECTED_MISSION == 5) 
		{
			MapStationManager.isJustStationCompleted = true;
			// This writes the claimed flag as False, which marks a station reward as pending.
			GamePreferences.preferences.SetStationRewardToBeClaimed ();

			print ("Should add to prefernce station claim reward");
		}

		print ("Completed mission: " + StationManager.SELECTED_MISSION);
        // This must run before the payout is added, because the base method resets
        // totalCoinsEarned to distance pay plus box coins.
        Initialize(callback, status);

		// For example, 300 distance pay, 50 box coins and a payout of 100 give 450 coins, which
		// are shown and saved.
		totalCoinsEarned += entry.payout;
		totalCoins.Initialize("TOTAL COINS:", totalCoinsEarned);

		GamePreferences.preferences.SaveCoinsEarned (totalCoinsEarned);
    }

	public void OnNextPressed()
	{
		UISoundEffectController.instance.PlayButtonClick ();
		// This stops PauseDelayed so it cannot pull timeScale back toward 0 after the reset to 1.
		StopAllCoroutines ();
		Time.timeScale = 1f;
		GameStateManager.manager.LaunchMapScene ();
	}

	public void OnDoubleCoinsPressed()
	{
		StartCoroutine (OnDoubleCoins ());
	}

	IEnumerator OnDoubleCoins()
	{
		UISoundEffectController.instance.PlayButtonClick ();

		// The delay uses real time because timeScale may already be 0 from PauseDelayed.
		yield return new WaitForSecondsRealtime (0.1f);

		if (AdManager.instance.IsRewardedVideoLoaded ()) 
		{
			AdManager.instance.ShowRewardedVideoAd (this, AdManager.placementDoubleCoinsMissionCompleted);
		}
	}
}
