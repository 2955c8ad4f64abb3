/*
 * Fills the unlock dialogue with the vehicle name, a fixed question and the price. It picks the
 * coin icon when coinCost is above 0 and the gem icon otherwise, the same rule GarageVehicleLocked
 * uses; MissingCoinsDialogue reads titleText back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockVehicleDialogueDescription : MonoBehaviour {


	public Sprite coinIcon;
	public Sprite gemIcon;
	public Text titleText;
	public Text descriptionText;
	public Text priceText;
	public Image icon;



	public void Initialize(VehicleMeta vehicleMeta) {
		string title = vehicleMeta.vehicleName;
		string description = "ARE YOU SURE YOU WANT TO\nUNLOCK THIS VEHICLE?";

		titleText.text = title;
		descriptionText.text = description;
		if (vehicleMeta.coinCost > 0) {
			// 25000 is shown as "25 000" where the group separator is a comma.
			priceText.text = vehicleMeta.coinCost.ToString("#,##0").Replace(",", " ");
			icon.sprite = coinIcon;
		}
		else {
			priceText.text = vehicleMeta.gemCost.ToString("#,##0").Replace(",", " ");
			icon.sprite = gemIcon;
		}
	}
}
