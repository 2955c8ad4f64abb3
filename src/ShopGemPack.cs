/*
 * One gem pack button in the shop. ShopGemPackManager sets its index, price label, gem amount and
 * readiness. Pressing and releasing toggles pressedState. A click asks Purchaser to buy packIndex
 * only once the pack is initialized, and Purchaser reports the result through PurchaserCallbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopGemPack : MonoBehaviour, Purchaser.PurchaserCallbacks {

	public GameObject normalState;
	public GameObject pressedState;

	public Text normalPriceText;
	public Text pressedPriceText;


	private ShopGemPackManager managerCallback;
	private int packIndex;
	private int packValue;
	private bool isInitialized;
	

	
	public void InitializePack(ShopGemPackManager managerCallback, int packIndex, string price,
			int packValue, bool isInitialized) {

		this.managerCallback = managerCallback;
		this.packIndex = packIndex;
		this.packValue = packValue;
		this.isInitialized = isInitialized;

		normalPriceText.text = price;
		pressedPriceText.text = price;
	}




	public void OnTriggerDown() {
		pressedState.SetActive(true);
	}

	public void OnTriggerUp() {
		pressedState.SetActive(false);
	}
	
	public void OnTriggerClick() {
		UISoundEffectController.instance.PlayButtonClick();

		// While the store is still loading, clicks only log.
		if (isInitialized) {
			Purchaser.instance.OnPurchaseGemPack(this, packIndex);
		}
		else {
			print("Have not initialized gem packs yet...");
		}
	}



	public void OnPurchaseCompleted() {
		AnalyticsManager.instance.OnGemPackPurchased(packIndex);
		UISoundEffectController.instance.PlayPurchaseSound();
		// Every completed gem pack purchase also marks ads as removed.
		GamePreferences.preferences.SetAdsRemoved();
		// The log shows a 1-based pack number; packIndex itself is 0-based.
		print("Purchased gem pack: " + (packIndex + 1));
		
		// Credits the gems through the manager's controller, then closes the shop, which may
		// reopen MissingCoinsDialogue.
		managerCallback.gemController.PurchaseCurrency(packValue);
		
		// Close the shop
		managerCallback.dialogueCallback.OnHidePressed();
	}

	public void OnPurchaseFailed() {
		print("Failed to purchase pack: " + packIndex);
	}
}
