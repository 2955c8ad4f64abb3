/*
 * Confirmation dialogue for buying a vehicle upgrade with coins. OnShowPressed stores the
 * GarageUpgrade and its cost and fills descriptionBoard. OnPurchasePressed charges coins and
 * notifies the upgrade, or hands the shortfall to MissingCoinsDialogue in coin mode. After gems
 * cover the shortfall, OnMissingCoinsPurchased charges the full cost and completes the upgrade.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UpgradeDialogue : MonoBehaviour, MissingCoinsDialogue.IMissingCoinPurchaseCallback {

	public GarageCurrencyController coinController;
	public UpgradeDialogueBoard descriptionBoard;
	public MissingCoinsDialogue missingCoinsDialogue;

	private int upgradeCost;
	private GarageUpgrade upgradeCallback;

	private bool isHiding;




	public void OnShowPressed(GarageUpgrade upgradeCallback, int upgradeIndex, int upgradeCost) {
		UISoundEffectController.instance.PlayButtonClick();
		this.upgradeCallback = upgradeCallback;
		this.upgradeCost = upgradeCost;

		descriptionBoard.Initialize(upgradeIndex, upgradeCost);
		
		gameObject.SetActive(true);
		// Raycasts are enabled while the dialogue shows and disabled as soon as hiding starts.
		transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
		GetComponent<Animator>().Play("Show");
	}

	public void OnHidePressed() {
		if (isHiding) return;

		UISoundEffectController.instance.PlayButtonClick();
		StartCoroutine(DisableDelay(false));
	}
	public void OnHidePressed(bool flyUp) {
		if (isHiding) return;

		UISoundEffectController.instance.PlayButtonClick();
		StartCoroutine(DisableDelay(flyUp));
	}

	private IEnumerator DisableDelay(bool flyUp) {
		isHiding = true;
		transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
		
		if (flyUp) GetComponent<Animator>().Play("Fly Up");
		else GetComponent<Animator>().Play("Hide");
		
		// One frame passes before the new clip's length is read; the wait uses scaled time.
		yield return null;
		yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
		gameObject.SetActive(false);
		isHiding = false;
	}



	public void OnPurchasePressed() {
		UISoundEffectController.instance.PlayButtonClick();

		// Purcase cehck
		if (coinController.MakeAPurchase(upgradeCost)) {
			// The hide starts first, then the upgrade sound and callback follow.
			OnHidePressed(true);
			
			UISoundEffectController.instance.PlayUpgradeSound();
			upgradeCallback.OnUpgradePurchasePerformed();
		}
		else {
			OnHidePressed(true);
			// A cost of 2000 with 1500 coins leaves 500 missing, which MissingCoinsDialogue prices
			// at 4 gems.
			int missingCoins = upgradeCost - coinController.GetAmount();
			print("Missing coins: " + missingCoins);
			missingCoinsDialogue.OnShowCoinsMissing(this, missingCoins);
		}
	}

	public void OnMissingCoinsPurchased() {
		// Charges the whole upgradeCost now that MissingCoinsDialogue has spent gems for the
		// shortfall.
		coinController.MakeAPurchase(upgradeCost);
		UISoundEffectController.instance.PlayUpgradeSound();
		upgradeCallback.OnUpgradePurchasePerformed();
	}
}
