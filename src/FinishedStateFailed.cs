/*
 * Runs the loss path. After the shared summary it plays a sound, counts the attempt for every
 * mission except 6, and shows a zero mission payout. It saves the coins earned anyway and hides
 * the double-coins button when no ad can be shown. Its buttons lead to a restart or the booster
 * offer, to the garage, or to a rewarded video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinishedStateFailed : FinishedState 
{
	public ExtraBoostDialogue boosterDialogue;

	public void Initialize(FinishedDialogue callback, string reason)
	{
        // The base call runs first so that totalCoinsEarned is filled before it is saved below.
        base.Initialize(callback, reason);

        if (GamePreferences.preferences.isSoundOn)
        {
            GetComponent<AudioSource>().Play();
        }

		if (StationManager.SELECTED_MISSION != 6) 
		{
			GamePreferences.preferences.MissionAttempted (StationManager.SELECTED_STATION, StationManager.SELECTED_MISSION);
			int attemptsTaken = GamePreferences.preferences.GetMissionAttempts (StationManager.SELECTED_STATION, StationManager.SELECTED_MISSION);

			print ("Station played: " + StationManager.SELECTED_STATION +
				" mission: " + StationManager.SELECTED_MISSION +
				" attempt number: " + attemptsTaken);
		}

		mission.Initialize ("FAILED", 0);

		GamePreferences.preferences.SaveCoinsEarned (totalCoinsEarned);

		if (AdManager.instance.CanShowRewardedVideoAd (AdManager.placementDoubleCoinsMissionFailed) == false) 
		{
			doubleCoinsButton.gameObject.SetActive (false);
		}
    }

	public void OnRestartPressed()
	{
		UISoundEffectController.instance.PlayButtonClick ();
		StopAllCoroutines ();

		// This is the fraction of the boost time that remains. For example, 6 s used out of 10 s
		// gives 0.4.
		float normalised = 1f - (VehicleBooster.elapsedBoostDuration / VehicleBooster.totalBoostDuration);

		// A direct restart needs exactly three boosters and at least 35 % of the boost left. Any
		// other case opens the booster dialogue, and timeScale is then left as it is.
		if (VehicleBooster.boostersCount == 3 && normalised >= 0.35f) 
		{	
			Time.timeScale = 1f;
			GameStateManager.manager.RestartLevel ();
		}
		else 
		{
			boosterDialogue.OnShowPressed ();
		}

		// The dialogue plays "Hide" on both paths.
		dialogueCallback.GetComponent<Animator> ().Play ("Hide");
	}

	public void OnGaragePressed()
	{
		UISoundEffectController.instance.PlayButtonClick ();
		StopAllCoroutines ();
		Time.timeScale = 1f;
		GameStateManager.manager.LaunchGarageScene ();
	}

	public void OnDoubleCoinsPressed()
	{
		StartCoroutine (OnDoubleCoins ());
	}

	IEnumerator OnDoubleCoins()
	{
		UISoundEffectController.instance.PlayButtonClick ();

		yield return new WaitForSecondsRealtime (0.1f);

		if (AdManager.instance.IsRewardedVideoLoaded ()) 
		{
			AdManager.instance.ShowRewardedVideoAd (this, AdManager.placementDoubleCoinsMissionFailed);
		}
	}
}
