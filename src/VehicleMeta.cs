/*
 * Holds per-vehicle data; Awake restores an unlock that was saved under nonChangeableID.
 */
using UnityEngine;

public class VehicleMeta : MonoBehaviour {

	public string vehicleName;
	public string nonChangeableID;
	public int coinCost;
	public int gemCost;
	public bool isUnlocked;
	public int unlockAtLevel = -1;




	private void Awake() {
		// Only turns false into true, and is skipped when the preferences object does not exist
		// yet.
		if (!isUnlocked && GamePreferences.preferences != null) 
			isUnlocked = GamePreferences.preferences.IsVehiclePurchased(nonChangeableID);
	}
}
