/*
 * Runs the garage upgrade panel for the vehicle selected in preferences. For an unlocked vehicle
 * it loads the saved upgrade levels by the vehicle's nonChangeableID. It then sets up five
 * GarageUpgrade slots with their next prices, using 0 to 4 for engine, gearbox, handling, tires
 * and fuel, and refreshes the stat board. A locked vehicle only hides the panel through animator
 * flags. A purchased upgrade raises the level on the VehicleUpgrades component, saves it and
 * rebuilds the panel from preferences.
 */
using UnityEngine;

public class GarageUpgradeManager : MonoBehaviour
{
    public GarageVehicleLoader vehicleLoader;

    public GarageBoardDetailManager detailManager;

    public GarageUpgrade engineUpgrade;
    public GarageUpgrade gearboxUpgrade;
    public GarageUpgrade handlingUpgrade;
    public GarageUpgrade tireUpgrade;
    public GarageUpgrade fuelUpgrade;

    /// <summary>
    /// The selected vehicle's upgrade data. It is fetched again at the start of each public method
    /// because the selection can change between calls.
    /// </summary>
    private VehicleUpgrades vehicleUpgrades;

    void Start()
    {
        vehicleUpgrades = vehicleLoader.GetSelectedVehicleUpgrades();
        UpdateVehicleUpgrades();
    }

    public void UpdateVehicleUpgrades()
    {
        vehicleUpgrades = vehicleLoader.GetSelectedVehicleUpgrades();
        VehicleMeta vehicleMeta = vehicleUpgrades.GetComponent<VehicleMeta>();

        // Both flags are set each time, so the animator never sees show and hide true together.
        if (vehicleMeta.isUnlocked)
        {
            GetComponent<Animator>().SetBool("ShouldShow", true);
            GetComponent<Animator>().SetBool("ShouldHide", false);
            InitializeUpgrades();
        }
        else
        {
            GetComponent<Animator>().SetBool("ShouldShow", false);
            GetComponent<Animator>().SetBool("ShouldHide", true);
        }
    }

    /// <summary>
    /// Overwrites the level fields on the shared VehicleUpgrades component, which
    /// GarageBoardDetailManager later reads.
    /// </summary>
    private void LoadSavedUpgradeLevels()
    {
        string nonChangeableID = vehicleUpgrades.GetComponent<VehicleMeta>().nonChangeableID;
        vehicleUpgrades.engineUpgradeLevel = GamePreferences.preferences.GetEngineUpgradeLevel(nonChangeableID);
        vehicleUpgrades.gearboxUpgradeLevel = GamePreferences.preferences.GetGearboxUpgradeLevel(nonChangeableID);
        vehicleUpgrades.handlingUpgradeLevel = GamePreferences.preferences.GetHandlingUpgradeLevel(nonChangeableID);
        vehicleUpgrades.tireUpgradeLevel = GamePreferences.preferences.GetTireUpgradeLevel(nonChangeableID);
        vehicleUpgrades.fuelUpgradeLevel = GamePreferences.preferences.GetFuelUpgradeLevel(nonChangeableID);
    }

    private void InitializeUpgrades()
    {
        LoadSavedUpgradeLevels();

        //engine upgrade
        int tempUpgradeLevel = vehicleUpgrades.engineUpgradeLevel;
        // The max level passed is the last array index, so a level equal to Length - 1 counts as
        // maxed. The price is for the next level, or the current level's own entry at the last
        // index. E.g. with 4 engine upgrades, level 1 shows index 2's cost, and level 3 shows
        // index 3's cost while the slot shows its max card.
        engineUpgrade.Initialize(this, 0, tempUpgradeLevel, vehicleUpgrades.upgrades.engineUpgrades.Length - 1,
            vehicleUpgrades.upgrades.engineUpgrades[tempUpgradeLevel + 1 == (vehicleUpgrades.upgrades.engineUpgrades.Length) ? tempUpgradeLevel : tempUpgradeLevel + 1].cost);

        //gearbox upgrade
        tempUpgradeLevel = vehicleUpgrades.gearboxUpgradeLevel;
        gearboxUpgrade.Initialize(this, 1, tempUpgradeLevel, vehicleUpgrades.upgrades.gearboxUpgrades.Length - 1,
            vehicleUpgrades.upgrades.gearboxUpgrades[tempUpgradeLevel + 1 == (vehicleUpgrades.upgrades.gearboxUpgrades.Length) ? tempUpgradeLevel : tempUpgradeLevel + 1].cost);

        //handling upgrade
        tempUpgradeLevel = vehicleUpgrades.handlingUpgradeLevel;
        handlingUpgrade.Initialize(this, 2, tempUpgradeLevel, vehicleUpgrades.upgrades.handlingUpgrades.Length - 1,
            vehicleUpgrades.upgrades.handlingUpgrades[tempUpgradeLevel + 1 == (vehicleUpgrades.upgrades.handlingUpgrades.Length) ? tempUpgradeLevel : tempUpgradeLevel + 1].cost);

        //tire upgrade
        tempUpgradeLevel = vehicleUpgrades.tireUpgradeLevel;
        tireUpgrade.Initialize(this, 3, tempUpgradeLevel, vehicleUpgrades.upgrades.tireUpgrades.Length - 1,
            vehicleUpgrades.upgrades.tireUpgrades[tempUpgradeLevel + 1 == (vehicleUpgrades.upgrades.tireUpgrades.Length) ? tempUpgradeLevel : tempUpgradeLevel + 1].cost);

        //fuel upgrade
        tempUpgradeLevel = vehicleUpgrades.fuelUpgradeLevel;
        fuelUpgrade.Initialize(this, 4, tempUpgradeLevel, vehicleUpgrades.upgrades.fuelUpgrades.Length - 1,
            vehicleUpgrades.upgrades.fuelUpgrades[tempUpgradeLevel + 1 == (vehicleUpgrades.upgrades.fuelUpgrades.Length) ? tempUpgradeLevel : tempUpgradeLevel + 1].cost);

        // Runs after the levels are loaded, so the stat board reads the saved values.
        detailManager.UpdateVehicleUpgrades();
    }

    public void UpgradePurchased(int upgradeIndex)
    {
        vehicleUpgrades = vehicleLoader.GetSelectedVehicleUpgrades();

        switch (upgradeIndex)
        {
            case 0:
                // The level is saved before UpdateVehicleUpgrades runs, because that method
                // reloads every level from preferences and would otherwise undo this increment.
                vehicleUpgrades.engineUpgradeLevel++;
                GamePreferences.preferences.SaveEngineUpgradeLevel(vehicleUpgrades.engineUpgradeLevel, vehicleUpgrades.GetComponent<VehicleMeta>().nonChangeableID);
                break;

            case 1:
                vehicleUpgrades.gearboxUpgradeLevel++;
                GamePreferences.preferences.SaveGearboxUpgradeLevel(vehicleUpgrades.gearboxUpgradeLevel, vehicleUpgrades.GetComponent<VehicleMeta>().nonChangeableID);
                break;

            case 2:
                vehicleUpgrades.handlingUpgradeLevel++;
                GamePreferences.preferences.SaveHandlingUpgradeLevel(vehicleUpgrades.handlingUpgradeLevel, vehicleUpgrades.GetComponent<VehicleMeta>().nonChangeableID);
                break;

            case 3:
                vehicleUpgrades.tireUpgradeLevel++;
                GamePreferences.preferences.SaveTireUpgradeLevel(vehicleUpgrades.tireUpgradeLevel, vehicleUpgrades.GetComponent<VehicleMeta>().nonChangeableID);
                break;

            case 4:
                vehicleUpgrades.fuelUpgradeLevel++;
                GamePreferences.preferences.SaveFuelUpgradeLevel(vehicleUpgrades.fuelUpgradeLevel, vehicleUpgrades.GetComponent<VehicleMeta>().nonChangeableID);
                break;
        }

        // Rebuilds the slots with the new level and price.
        UpdateVehicleUpgrades();
        // Refreshes the stat board in every case; UpdateVehicleUpgrades does so only for unlocked
        // vehicles.
        detailManager.UpdateVehicleUpgrades();
    }
}
