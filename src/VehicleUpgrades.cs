/*
 * Applies a vehicle's upgrade levels to its motion, fuel and wheel components in Awake. Each level
 * is read from saved preferences by the vehicle's nonChangeableID, unless isTesting keeps the
 * inspector values. Each level indexes an inspector-filled array in upgrades, so every array needs
 * at least level+1 entries. Awake runs before VehicleMotionController.Start, so these values are
 * in place when it builds its motors. The nested serializable classes hold the per-level tables,
 * stat ranges and price factors.
 */
using UnityEngine;

public class VehicleUpgrades : MonoBehaviour {

	[Range(0,8)]
	public int engineUpgradeLevel;

	[Range(0,6)]
	public int gearboxUpgradeLevel;

	[Range(0,4)]
	public int handlingUpgradeLevel;

	[Range(0,3)]
	public int tireUpgradeLevel;

	[Range(0,10)]
	public int fuelUpgradeLevel;

	public bool isTesting;

	// Use this for initialization
	private void Awake () {
		if(isTesting == false){
			RetrievCurrentSavedUpgrades();
		}
		PopulateUpgradeValues();
	}

	private void RetrievCurrentSavedUpgrades(){
		// Without a preferences instance, the inspector levels stay in effect.
		if(GamePreferences.preferences == null)	 return;

		string nonChangeableId = GetComponent<VehicleMeta>().nonChangeableID;
		engineUpgradeLevel = GamePreferences.preferences.GetEngineUpgradeLevel(nonChangeableId);
		gearboxUpgradeLevel = GamePreferences.preferences.GetGearboxUpgradeLevel(nonChangeableId);
		handlingUpgradeLevel = GamePreferences.preferences.GetHandlingUpgradeLevel(nonChangeableId);
		tireUpgradeLevel = GamePreferences.preferences.GetTireUpgradeLevel(nonChangeableId);
		fuelUpgradeLevel = GamePreferences.preferences.GetFuelUpgradeLevel(nonChangeableId);

	}
	
	private void PopulateUpgradeValues(){

		VehicleMotionController motionController = GetComponent<VehicleMotionController>();
		motionController.acceleratingTorque = upgrades.engineUpgrades[engineUpgradeLevel].torque;
		motionController.maxSpeed = upgrades.gearboxUpgrades[gearboxUpgradeLevel].speed;
		motionController.rotationForce = upgrades.handlingUpgrades[handlingUpgradeLevel].rotationForce;

		VehicleFuelController fuelController = GetComponent<VehicleFuelController>();
		fuelController.maxFuelDuration = upgrades.fuelUpgrades[fuelUpgradeLevel].duration;
		// Dividing by 10.0f maps levels 0..10 to 0..1, so the gauge maximum runs from 0.35 to 1.0.
		// Level 4 gives 0.35 + 0.65 × 0.4 = 0.61.
		float ratio = fuelUpgradeLevel/10.0f;
		float fuelIndicatorMaxValue = 0.35f + (0.65f)*ratio;
		fuelController.InitializeFuel(fuelIndicatorMaxValue);

		// Each wheel joint's connected body must carry a CircleCollider2D with a shared material.
		// Friction is written to that shared PhysicsMaterial2D asset, so every collider using that
		// asset gets the value.
		WheelJoint2D[] distJoints  = GetComponents<WheelJoint2D>();
		foreach(WheelJoint2D joint in distJoints){
			CircleCollider2D circleCollider = joint.connectedBody.GetComponent<CircleCollider2D>();
			circleCollider.sharedMaterial.friction = upgrades.tireUpgrades[tireUpgradeLevel].friction;
		}
	}

	[System.Serializable]
	public class Upgrades{
		public EngineUpgrades[] engineUpgrades;
		public GearboxUpgrades[] gearboxUpgrades;
		public HandlingUpgrades[] handlingUpgrades;
		public TireUpgrades[] tireUpgrades;
		public FuelUpgrades[] fuelUpgrades;
	}
	[System.Serializable]
	public class EngineUpgrades{
		public int cost;
		public float torque;
	}
	[System.Serializable]
	public class GearboxUpgrades{
		public int cost;
		public float speed;
	}
	[System.Serializable]
	public class HandlingUpgrades{
		public int cost;
		public float rotationForce;
	}
	[System.Serializable]
	public class TireUpgrades{
		public int cost;
		public float friction;
	}
	[System.Serializable]
	public class FuelUpgrades{
		public int cost;
		public float duration;
	}

	[System.Serializable]
	public class UpgradeStats{
		public Stat engineStat;
		public Stat gearboxStat;
		public Stat handlingStat;
		public Stat tireStat;
		public Stat fuelStat;
	}
	[System.Serializable]
	public class Stat{
		[Range(0,10)]
		public float minLevel;
		[Range(0,10)]
		public float maxLevel;

		/// <summary>
		/// Interpolates in a straight line between minLevel and maxLevel. Level 3 of 6 with a range
		/// of 2 to 8 gives 2 + 6 × 0.5 = 5.
		/// </summary>
		public float GetCurrentStatLevel(int currentUpgradeLevel, int totalUpgradeLevels){
			float percentage = (float) currentUpgradeLevel / totalUpgradeLevels;
			float currentStatLevel = minLevel + (maxLevel - minLevel)*percentage;
			return currentStatLevel;
		}
	}
	[System.Serializable]
	public class UpgradesMeta{
		public int enginePriceFactor;
		public int gearboxPriceFactor;
		public int handlingPriceFactor;
		public int tirePriceFactor;
		public int fuelPriceFactor;
	}


	public Upgrades upgrades;

	public UpgradeStats stats;

	public UpgradesMeta upgradesMeta;
}
