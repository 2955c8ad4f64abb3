/*
 * Fills the four gem pack buttons with store prices and gem amounts. While Purchaser's store is
 * not ready, each pack shows "LOADING" with value 0 and stays uninitialized; the coroutine polls
 * every frame until the store is ready and then applies the real prices.
 * ConsumePreviouslyPurchasedPack credits gems straight into preferences for a given pack number.
 */
using UnityEngine;
using System.Collections;

public class ShopGemPackManager : MonoBehaviour {

	
	public GarageCurrencyController gemController;

	public ShopGemPack pack1;
	public ShopGemPack pack2;
	public ShopGemPack pack3;
	public ShopGemPack pack4;

	/// <summary>
	/// Set by InitializeGemPacks; packs use it to close the shop after a purchase.
	/// </summary>
	[HideInInspector]
	public ShopDialogue dialogueCallback;


	/// <summary>
	/// Gems granted by packs 1 to 4.
	/// </summary>
	private static readonly int gemPackValue1 = 450;
	private static readonly int gemPackValue2 = 1500;
	private static readonly int gemPackValue3 = 4500;
	private static readonly int gemPackValue4 = 15000;

	


	public void InitializeGemPacks(ShopDialogue dialogueCallback) {
		this.dialogueCallback = dialogueCallback;
		StartCoroutine(InitializePacks());
	}

	private IEnumerator InitializePacks() {
		// Check if store is initialized
		if (!Purchaser.instance.IsStoreInitialized()) {
			
			// Show loading text while waiting
			pack1.InitializePack(this, 0, "LOADING", 0, false);
			pack2.InitializePack(this, 1, "LOADING", 0, false);
			pack3.InitializePack(this, 2, "LOADING", 0, false);
			pack4.InitializePack(this, 3, "LOADING", 0, false);
			print("Store values are not initialized");

			// Wait until the store has been initialized
			while (!Purchaser.instance.IsStoreInitialized())
				yield return null;

			// Continue..
			InitializeLoadedValues();
		}
		else {
			InitializeLoadedValues();
		}
	}

	private void InitializeLoadedValues() {
		print("Store values are set and initialized");
		// Entry i labels the pack with index i, so at least four prices are needed.
		string[] prices = Purchaser.instance.GetGemPackPrices();

		pack1.InitializePack(this, 0, prices[0], gemPackValue1, true);
		pack2.InitializePack(this, 1, prices[1], gemPackValue2, true);
		pack3.InitializePack(this, 2, prices[2], gemPackValue3, true);
		pack4.InitializePack(this, 3, prices[3], gemPackValue4, true);
	}


	/// <summary>
	/// Takes a 1-based number (1 grants 450 gems), unlike the 0-based packIndex the buttons use. -1
	/// only logs, and any other value does nothing.
	/// </summary>
	public static void ConsumePreviouslyPurchasedPack(int packIndex) {
		switch (packIndex) {
		case 1:	GamePreferences.preferences.SetAdsRemoved();
				GamePreferences.preferences.SaveGemsEarned(gemPackValue1); break;
		case 2: GamePreferences.preferences.SetAdsRemoved();
				GamePreferences.preferences.SaveGemsEarned(gemPackValue2); break;
		case 3: GamePreferences.preferences.SetAdsRemoved();
				GamePreferences.preferences.SaveGemsEarned(gemPackValue3); break;
		case 4: GamePreferences.preferences.SetAdsRemoved();
				GamePreferences.preferences.SaveGemsEarned(gemPackValue4); break;
		case -1: print("Consumed something else I guess????!!"); break;
		}
	}
}
