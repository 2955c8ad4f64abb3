/*
 * Offers to cover a failed purchase with gems. In coin mode it prices the missing coins in gems;
 * in gem mode it carries the full gem price in onlyGemsCost. OnPurchasePressed pays with gems and
 * calls back the IMissingCoinPurchaseCallback, or opens ShopDialogue when gems are short. When the
 * shop closes, PurchasedGemsFromShop flies this dialogue back with a title matched to the caller's
 * type.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MissingCoinsDialogue : MonoBehaviour {


	/// <summary>
	/// Implemented by the caller, which completes its own purchase once this dialogue has paid.
	/// </summary>
	public interface IMissingCoinPurchaseCallback {
		void OnMissingCoinsPurchased();
	}
	private IMissingCoinPurchaseCallback callback;



	public GarageCurrencyController gemController;
	public ShopDialogue shopDialogue;
	public Text title;
	public Text description;
	public Text gemsText;

	private int missingCoinsAmount;
	private int missingGemsAmount;
	/// <summary>
	/// A value above 0 selects gem mode in OnPurchasePressed; OnShowCoinsMissing resets it to 0.
	/// </summary>
	private int onlyGemsCost;

	/// <summary>
	/// Coins bought per gem.
	/// </summary>
	private float CONVERSION_RATE = 125;
	private int gemCost;

	private bool isHiding;



	public void OnShowCoinsMissing(IMissingCoinPurchaseCallback callback, int missingCoinsAmount) {
		this.callback = callback;
		this.missingCoinsAmount = missingCoinsAmount;
		this.onlyGemsCost = 0;

		title.text = "NOT ENOUGH COINS";
		description.text = "BUY MISSING COINS WITH GEMS?";

		//  Calculate the gem amount
		gemCost = Mathf.CeilToInt(missingCoinsAmount / CONVERSION_RATE);
		gemsText.text = gemCost.ToString("#,##0").Replace(",", " ");
		print("Gems needed: " + gemCost);

		// Show
		gameObject.SetActive(true);
		// The first child image takes raycasts only while the dialogue is up; DisableDelay turns
		// this off as hiding starts.
		transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
		GetComponent<Animator>().Play("Show");
	}

	public void OnShowGemsMissing(IMissingCoinPurchaseCallback callback, int missingGemsAmount, int onlyGemsCost) {
		UISoundEffectController.instance.PlayButtonClick();
		this.callback = callback;
		this.missingGemsAmount = missingGemsAmount;

		title.text = "NOT ENOUGH GEMS";
		description.text = "BUY MISSING GEMS AT THE SHOP?";

		//  Calculate the gem amount
		gemCost = missingGemsAmount;
		this.onlyGemsCost = onlyGemsCost;
		gemsText.text = gemCost.ToString("#,##0").Replace(",", " ");
		print("Gems needed: " + gemCost);

		// Show
		gameObject.SetActive(true);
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
		
		yield return null;
		// Real-time wait, so the hide still completes if Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
		gameObject.SetActive(false);
		isHiding = false;
	}



	public void OnPurchasePressed() {		
		UISoundEffectController.instance.PlayButtonClick();

		// Gem mode charges the whole gem price, then lets the caller finish the purchase.
		if (onlyGemsCost > 0) {
			if (gemController.MakeAPurchase(onlyGemsCost)) {
				callback.OnMissingCoinsPurchased();
				OnHidePressed(true);
			}
			else {
				OnHidePressed(true);
				shopDialogue.ShowFromMissingCoins(this);
			}
			return;
		}

		// Check if there are enough gems, then proceed
		if (gemController.MakeAPurchase(gemCost)) {
			// The caller's OnMissingCoinsPurchased runs only after both gem calls have been made.
			gemController.BuyCoinsWithGems(gemCost, missingCoinsAmount);
			callback.OnMissingCoinsPurchased();
			OnHidePressed(true);
		}
		// Otherwise show the gems dialogue
		else {
			OnHidePressed(true);
			// Passing this lets the shop call PurchasedGemsFromShop when it closes.
			shopDialogue.ShowFromMissingCoins(this);
		}
	}

	/// <summary>
	/// callback and the stored amounts are kept, so pressing purchase again retries the same
	/// payment. A caller of any other type keeps the previous title.
	/// </summary>
	public void PurchasedGemsFromShop() {
		gameObject.SetActive(true);
		transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
		GetComponent<Animator>().Play("Fly Down");

		if (callback is UpgradeDialogue) {
			string title = (callback as UpgradeDialogue).descriptionBoard.GetTitle();
			this.title.text = "UPGRADE " + title + "?";
			description.text = "BUY MISSING COINS WITH GEMS?";
		}
		else if (callback is GarageVehicleUnlockDialogue) {
			string title = (callback as GarageVehicleUnlockDialogue).description.titleText.text;
			this.title.text = "UNLOCK " + title + "?";
			description.text = "BUY THE VEHICLE WITH GEMS";
		}
		else if (callback is BoosterPack) {
			string title = (callback as BoosterPack).packId.ToString();
			this.title.text = "BUY BOOSTER X" + title + "?";
			description.text = "BUY THE PACK WITH GEMS";
		}
		else if (callback is ExtraBoosterPack) {
			string title = (callback as ExtraBoosterPack).packId.ToString();
			this.title.text = "BUY BOOSTER X" + title + "?";
			description.text = "BUY THE PACK WITH GEMS";
		}
	}
}
