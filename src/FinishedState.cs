/*
 * Builds the shared end-of-run summary: distance pay, box coins and their total are written into
 * the detail rows, and game time is then eased to a stop. The completed and failed subclasses call
 * Initialize and save totalCoinsEarned. As the rewarded-video callback receiver, this class
 * handles the double-coins offer: a finished video saves the same total a second time and shows
 * the doubled figure. A video closed early only hides the button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinishedState : MonoBehaviour, AdManager.AdManagerVideoCallbacks
{
	public FinishedDetail distance;
	public FinishedDetail boxes;
	public FinishedDetail mission;
	public FinishedDetail totalCoins;
	public GameObject doubleCoinsButton;
	public Text reasonText;

	public DistanceTask distanceTask;
	public BoxTask boxTask;
	public MoneyCounter moneyCounter;

	public ThankYouDialogue thankYouDialogue;

	protected FinishedDialogue dialogueCallback;
	protected int totalCoinsEarned;
	protected bool isCompletedState;

	private readonly float distancePayoutFactor = 1.5f;

	public void Initialize(FinishedDialogue callback, string reason)
	{
		this.dialogueCallback = callback;
		reasonText.text = reason;

		int distanceTravelled = distanceTask.GetTotalDistanceTravelledAtFinish ();
		// For example, 200 m travelled times 1.5 gives a payout of 300 coins.
		int distancePayout = Mathf.RoundToInt (distanceTravelled * distancePayoutFactor);

		distance.Initialize (
			distanceTravelled.ToString("#,##0").Replace(",", " ") + " M",
			distancePayout);

		int coinsEarnedFromOutside = moneyCounter.GetTotalCoinsEarned ();
		int boxesDestroyed = boxTask.GetTotalBoxesDestroyed ();

		boxes.Initialize (
			boxesDestroyed.ToString ("#,##0").Replace (",", " ")  + " BOXES", 
			coinsEarnedFromOutside);
		
		totalCoinsEarned = distancePayout + coinsEarnedFromOutside;
		totalCoins.Initialize ("TOTAL COINS:", totalCoinsEarned);

		StartCoroutine (PauseDelayed ());
	}

	/// <summary>
	/// Lowers Time.timeScale from 1 toward 0 in steps of about 1/60 over roughly one real second.
	/// The waits use real time because scaled waits would stall as timeScale falls.
	/// </summary>
	IEnumerator PauseDelayed()
	{
		float pauseDealay = 1.0f;
		float accum = 0f;

		while (accum <= pauseDealay) 
		{
			float progress = accum / pauseDealay;

			Time.timeScale = Mathf.Clamp (1f - progress, 0f, 1f);
			accum += 1f / 60f;

			yield return new WaitForSecondsRealtime (1f / 60f);
		}

		print ("Pause smoothed");
	}

	public IEnumerator OnVideoClosedAndFinished()
	{
		// Initialize has already saved this total once, so saving it again doubles the stored
		// gain. For example, 300 becomes 600.
		GamePreferences.preferences.SaveCoinsEarned (totalCoinsEarned);

		totalCoinsEarned *= 2;
		totalCoins.Initialize("TOTAL COINS (X2):", totalCoinsEarned);
		doubleCoinsButton.SetActive (false);

		thankYouDialogue.OnShowPressed (isCompletedState);

		if (isCompletedState) 
		{
			InterstitialAdController.watchedCompletedDoubleCoinsVideoAd = true;
		}
		else 
		{
			InterstitialAdController.watchedFailedDoubleCoinsVideoAd = true;
		}

		yield return null;
	}

	public IEnumerator OnVideoClosedIncompleted()
	{
		doubleCoinsButton.SetActive (false);

		yield return null;
	}

}
