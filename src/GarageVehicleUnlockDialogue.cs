/*
 * Confirmation dialogue for unlocking a vehicle. OnShowPressed stores the caller and meta and
 * fills the description. OnPurchasePressed charges coins when coinCost is above 0, and gems
 * otherwise. On success it notifies GarageVehicleLocked and flies away; on a shortfall it flies
 * away and hands the missing amount to MissingCoinsDialogue, which calls OnMissingCoinsPurchased
 * once the shortfall is covered.
 */
using UnityEngine;
using System.Collections;

public class GarageVehicleUnlockDialogue : MonoBehaviour, MissingCoinsDialogue.IMissingCoinPurchaseCallback {

	
	public GarageCurrencyController coinController;
	public GarageCurrencyController gemController;
	public MissingCoinsDialogue missingCoinsDialogue;
	public UnlockVehicleDialogueDescription description;
	
	private GarageVehicleLocked callback;
	private VehicleMeta vehicleMeta;
	
	private bool isHiding;



	public void OnShowPressed(GarageVehicleLocked callback, VehicleMeta vehicleMeta) {
		this.callback = callback;
		this.vehicleMeta = vehicleMeta;

		// The caller and meta are already stored, so later callbacks still refer to this vehicle
		// even when the dialogue does not open.
		if (vehicleMeta.isUnlocked) return;

		description.Initialize(vehicleMeta);
		
		gameObject.SetActive(true);
		GetComponent<Animator>().Play("Show");
	}

	public void OnHidePressed() {
		// isHiding blocks a second hide coroutine while one is still animating.
		if (isHiding) return;

		UISoundEffectController.instance.PlayButtonClick();
		StartCoroutine(DisableDelay(false));
	}
	public void OnHidePressed(bool flyUp) {
		if (isHiding) return;
		
		StartCoroutine(DisableDelay(flyUp));
	}

	private IEnumerator DisableDelay(bool flyUp) {
		isHiding = true;
		
		if (flyUp) GetComponent<Animator>().Play("Fly Up");
		else GetComponent<Animator>().Play("Hide");
		
		// Waits one frame so the animator has entered the new state before clip 0 of layer 0 gives
		// the wait length; this wait uses scaled time.
		yield return null;
		yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
		gameObject.SetActive(false);
		isHiding = false;
	}



	public void OnPurchasePressed() {
		UISoundEffectController.instance.PlayButtonClick();

		// Purcase cehck with coins
		if (vehicleMeta.coinCost > 0) {
			if (coinController.MakeAPurchase(vehicleMeta.coinCost)) {
				callback.OnVehiclePurchasePerformed();
				OnHidePressed(true);
			}
			else {
				OnHidePressed(true);
				// For example, a cost of 5000 with a balance of 3200 leaves 1800 missing.
				int missingCoins = vehicleMeta.coinCost - coinController.GetAmount();
				print("Missing coins: " + missingCoins);
				missingCoinsDialogue.OnShowCoinsMissing(this, missingCoins);
			}
		}
		// Purchase check with gems
		else {
			if (gemController.MakeAPurchase(vehicleMeta.gemCost)) {
				callback.OnVehiclePurchasePerformed();
				OnHidePressed(true);
			}
			else {
				OnHidePressed(true);
				int missingGems = vehicleMeta.gemCost - gemController.GetAmount();
				// Passes the full gemCost as the gem-only price, so the missing dialogue charges
				// the whole price, not just the shortfall.
				missingCoinsDialogue.OnShowGemsMissing(this, missingGems, vehicleMeta.gemCost);
			}
		}
	}

	public void OnMissingCoinsPurchased() {
		if (vehicleMeta.coinCost > 0) {
			// For coin vehicles the full coin cost is charged here after the shortfall was bought.
			// For gem vehicles, MissingCoinsDialogue has already charged the full gem price, so
			// only the callback runs.
			coinController.MakeAPurchase(vehicleMeta.coinCost);
		}
		callback.OnVehiclePurchasePerformed();
	}
}
