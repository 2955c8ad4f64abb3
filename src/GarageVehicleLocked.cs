/*
 * Shows or hides a lock sign with the unlock price over the garage's selected vehicle, and swaps
 * the choose button for the unlock button. Start sets the first state at once, without delays.
 * OnVehicleChanged compares the new vehicle's lock state with the previous one to pick a bounce,
 * show or hide. Each of these runs as a coroutine that waits revealDelay seconds between its two
 * animator steps. The unlock button opens GarageVehicleUnlockDialogue, which calls
 * OnVehiclePurchasePerformed after payment to mark the vehicle unlocked, save it and refresh the
 * upgrades and loader.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GarageVehicleLocked : MonoBehaviour {

	public GarageVehicleLoader vehicleLoader;
	
	public Animator chooseButtonAnimator;
	public Animator unlockButtonAnimator;

	public GarageVehicleUnlockDialogue unlockDialogue;
	public GarageUpgradeManager upgradeManager;
	
	public Text vehicleCost;
	public Image vehicleCostIcon;
	public Sprite iconCoin;
	public Sprite iconGem;

	public RectTransform sign;

	/// <summary>
	/// Lock state of the vehicle shown before the current change. Locked to locked bounces the sign
	/// in place, unlocked to locked slides it in, and locked to unlocked hides it.
	/// </summary>
	private bool isPreviousVehicleLocked;
	
	/// <summary>
	/// Seconds between the first and second animator steps of show, hide and bounce;
	/// HideVehicleLockImmediate passes 0 instead.
	/// </summary>
	public float revealDelay = 1f;


	private void Start() {
		VehicleMeta meta = vehicleLoader.GetSelectedVehicleUpgrades().GetComponent<VehicleMeta>();
		// Seeds the previous state so the first OnVehicleChanged picks the right transition.
		isPreviousVehicleLocked = !meta.isUnlocked;

		if (!meta.isUnlocked) {
			ShowLockAtStart(meta.coinCost, meta.gemCost);
			print("vehicle is locked");
		}
		else {
			// Unlocked at start: the unlock button and the first child object are switched off
			// directly, with no hide animation.
			unlockButtonAnimator.gameObject.SetActive(false);
			transform.GetChild(0).gameObject.SetActive(false);
		}
	}



	public void OnVehicleChanged() {
		VehicleMeta meta = vehicleLoader.GetSelectedVehicleUpgrades().GetComponent<VehicleMeta>();

		// Check to see if vehicle is locked, show choose button
		if (!meta.isUnlocked) {
			
			// The previous vehicle was locked
			if (isPreviousVehicleLocked) {
				// Cancels any pending show, hide or bounce, so an older coroutine cannot set a
				// stale price or toggle objects after this one starts; the show and hide below do
				// the same.
				StopAllCoroutines();
				// Locked to locked: the sign stays up and bounces so the new price can be swapped
				// in.
				BounceVehicleLock(meta.coinCost, meta.gemCost);
			}
			else {
				StopAllCoroutines();
				ShowVehicleLock(meta.coinCost, meta.gemCost);
			}
		}
		else if (isPreviousVehicleLocked) {
			// Locked to unlocked hides the sign; unlocked to unlocked reaches no branch and leaves
			// everything as it is.
			StopAllCoroutines();
			HideVehicleLock();
		}

		// Set vehicle's state as well
		isPreviousVehicleLocked = !meta.isUnlocked;
	}

	
	public void BounceVehicleLock(int coinPrice, int gemPrice) {
		StartCoroutine(BounceVehicleLock(coinPrice, gemPrice, revealDelay));
	}
	public void ShowVehicleLock(int coinPrice, int gemPrice) {
		StartCoroutine(ShowDelayed(coinPrice, gemPrice, revealDelay));
	}
	public void HideVehicleLock() {
		StartCoroutine(HideDelayed(revealDelay));
	}
	public void HideVehicleLockImmediate() {
		// A zero delay still passes through a yield, so the objects are switched off after this
		// call returns, once the hide animations have been started.
		StartCoroutine(HideDelayed(0f));
	}
	

	/// <summary>
	/// Both animators play Hide, and after the delay they show again. The price is written only
	/// after the wait, so the old price stays visible while the sign is hidden.
	/// </summary>
	private IEnumerator BounceVehicleLock(int coinPrice, int gemPrice, float delay) {
		GetComponent<Animator>().Play("Hide");
		unlockButtonAnimator.Play("Hide");
		yield return new WaitForSeconds(delay);
		
		unlockButtonAnimator.Play("ShowImmediate");
		GetComponent<Animator>().Play("Show");



		// Set price after boucne
		if (coinPrice > 0) {
			// The coin price wins whenever it is above 0; otherwise the gem price is shown. With a
			// comma group separator, 12500 becomes "12,500" and then "12 500".
			vehicleCost.text = coinPrice.ToString("#,##0").Replace(",", " ");
			vehicleCostIcon.sprite = iconCoin;
		}
		else {
			vehicleCost.text = gemPrice.ToString("#,##0").Replace(",", " ");
			vehicleCostIcon.sprite = iconGem;
		}
	}

	/// <summary>
	/// Instant variant used only by Start: no coroutine or wait, and the choose button is switched
	/// off outright.
	/// </summary>
	private void ShowLockAtStart(int coinPrice, int gemPrice) {
		chooseButtonAnimator.gameObject.SetActive(false);
		unlockButtonAnimator.gameObject.SetActive(true);
		unlockButtonAnimator.Play("ShowImmediate");

		GetComponent<Animator>().Play("Show");
		// Turned back off in HideDelayed, so the unlock button can only be pressed while the sign
		// is showing.
		GetComponentInChildren<Button>().interactable = true;



		// Set price
		if (coinPrice > 0) {
			vehicleCost.text = coinPrice.ToString("#,##0").Replace(",", " ");
			vehicleCostIcon.sprite = iconCoin;
		}
		else {
			vehicleCost.text = gemPrice.ToString("#,##0").Replace(",", " ");
			vehicleCostIcon.sprite = iconGem;
		}
	}
	/// <summary>
	/// Before the wait, the choose button animates out while the unlock button and first child are
	/// switched on and animate in. After the wait, the choose button is deactivated and the sign
	/// plays Show.
	/// </summary>
	private IEnumerator ShowDelayed(int coinPrice, int gemPrice, float delay) {
		chooseButtonAnimator.Play("Hide");
		unlockButtonAnimator.gameObject.SetActive(true);
		unlockButtonAnimator.Play("Show");
		transform.GetChild(0).gameObject.SetActive(true);

		yield return new WaitForSeconds(delay);
		
		chooseButtonAnimator.gameObject.SetActive(false);


		GetComponent<Animator>().Play("Show");
		GetComponentInChildren<Button>().interactable = true;



		// Set price
		if (coinPrice > 0) {
			vehicleCost.text = coinPrice.ToString("#,##0").Replace(",", " ");
			vehicleCostIcon.sprite = iconCoin;
		}
		else {
			vehicleCost.text = gemPrice.ToString("#,##0").Replace(",", " ");
			vehicleCostIcon.sprite = iconGem;
		}
	}
	/// <summary>
	/// The button loses interactivity and the choose button comes back straight away. The unlock
	/// button and first child are deactivated only after the delay, so their Hide animations can
	/// play.
	/// </summary>
	private IEnumerator HideDelayed(float delay) {
		unlockButtonAnimator.Play("Hide");
		GetComponent<Animator>().Play("Hide");
		GetComponentInChildren<Button>().interactable = false;

		chooseButtonAnimator.gameObject.SetActive(true);
		chooseButtonAnimator.Play("Show");

		yield return new WaitForSeconds(delay);
		
		unlockButtonAnimator.gameObject.SetActive(false);
		transform.GetChild(0).gameObject.SetActive(false);
	}




	public void OnUnlockButtonPressed() {

		UISoundEffectController.instance.PlayButtonClick();
		// Passes the selected vehicle's meta; the dialogue stores it and returns early if the
		// vehicle is already unlocked.
		unlockDialogue.OnShowPressed(this, 
			vehicleLoader.GetSelectedVehicleUpgrades().GetComponent<VehicleMeta>());
	}

	public void OnVehiclePurchasePerformed() {
		HideVehicleLock();
		// Cleared so that the next switch to a locked vehicle slides the sign in instead of
		// bouncing it.
		isPreviousVehicleLocked = false;
		UISoundEffectController.instance.PlayPurchaseSound();

		vehicleLoader.GetSelectedVehicleUpgrades().GetComponent<VehicleMeta>().isUnlocked = true;
		// Saved under nonChangeableID, which VehicleMeta.Awake reads back to restore the unlocked
		// state.
		GamePreferences.preferences.SaveVehiclePurchased(
			vehicleLoader.GetSelectedVehicleUpgrades().GetComponent<VehicleMeta>().nonChangeableID);
		upgradeManager.UpdateVehicleUpgrades();

		vehicleLoader.OnVehiclePurchased();
	}
}
