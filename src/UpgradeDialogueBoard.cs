/*
 * Fills the upgrade dialogue's title, description and price for upgrade indices 0 to 4: engine,
 * gearbox, handling, tires and fuel. GetTitle returns the displayed title, which
 * MissingCoinsDialogue uses to rebuild its title after the shop closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeDialogueBoard : MonoBehaviour {


	public Text titleText;
	public Text descriptionText;
	public Text priceText;


	public void Initialize(int upgradeIndex, int upgradePrice) {
		string engineDescription = "MAKES THE VEHICLE MORE POWERFUL\nAND INCREASES ACCELERATION";
		string gearboxDescription = "IMPROVES THE VEHICLE'S\nMAXIMUM SPEED";
		string handlingDescription = "MAKES IT EASIER TO CONTROL\nTHE VEHICLE IN THE AIR";
		string tireDescription = "INCREASES GROUND TRACTION\nWITH BETTER GRIP";
		string fuelDescription = "INCREASES FUEL TANK SIZE TO\nDRIVE FARTHER";
			
		// Check upgrade type
		string title = string.Empty;
		string description = string.Empty;
		// Any other index leaves the title and description empty.
		switch (upgradeIndex) {
			case 0:	title = "ENGINE"; description = engineDescription; break;
			case 1: title = "GEARBOX"; description = gearboxDescription; break;
			case 2: title = "HANDLING"; description = handlingDescription; break;
			case 3: title = "TIRES"; description = tireDescription; break;
			case 4: title = "FUEL"; description = fuelDescription; break;
		}
		
		// Set information
		titleText.text = title;
		descriptionText.text = description;
		// Prices are grouped with spaces: 15000 becomes "15 000" where the group separator is a
		// comma.
		priceText.text = upgradePrice.ToString("#,##0").Replace(",", " ");
	}

	public string GetTitle() {
		return titleText.text;
	}
}
