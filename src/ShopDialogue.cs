/*
 * Gem shop panel. Start hands the panel to ShopGemPackManager so a completed pack purchase can
 * close it. When the panel was opened from MissingCoinsDialogue, closing it reopens that dialogue
 * once and clears the reference, so a later plain open and close does not reopen it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShopDialogue : MonoBehaviour {

	public ShopGemPackManager packManager;

	private MissingCoinsDialogue missingCoinsCallback;
	private bool isHiding;

	
	private void Start() {
		packManager.InitializeGemPacks(this);
	}




	public void ShowFromMissingCoins(MissingCoinsDialogue missingCoinsCallback) {
		this.missingCoinsCallback = missingCoinsCallback;
		OnShowPressed();
	}

	public void OnShowPressed() {
		UISoundEffectController.instance.PlayButtonClick();
		gameObject.SetActive(true);
		GetComponent<Animator>().Play("Show");
	}

	public void OnHidePressed() {
		StartCoroutine(DisableDelay());

		// Reopens the missing-coins dialogue on any close, whether or not gems were bought.
		if (missingCoinsCallback != null) {
			missingCoinsCallback.PurchasedGemsFromShop();
			missingCoinsCallback = null;
		}

		UISoundEffectController.instance.PlayButtonClick();
	}

	private IEnumerator DisableDelay() {
		isHiding = true;
		
		GetComponent<Animator>().Play("Hide");
		
		yield return null;
		// Real-time wait, as in MissingCoinsDialogue.
		yield return new WaitForSecondsRealtime(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
		gameObject.SetActive(false);
		isHiding = false;
	}
}
