/*
 * Fills the garage stat board for the selected vehicle with its name and one bar each for engine,
 * gearbox, handling, tires and fuel. Each bar gets a current value, which the stat computes from
 * the vehicle's upgrade level and highest upgrade index, plus the stat's maxLevel. The upgrade
 * levels are whatever is stored on the VehicleUpgrades component; GarageUpgradeManager loads them
 * from preferences before it calls this method.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageBoardDetailManager : MonoBehaviour
{
    public GarageVehicleLoader vehicleLoader;

    public GarageBoardDetail engineDetail;
    public GarageBoardDetail gearboxDetail;
    public GarageBoardDetail handlingDetail;
    public GarageBoardDetail tireDetail;
    public GarageBoardDetail fuelDetail;

    public Text vehicleName;

    void Start()
    {
        UpdateVehicleUpgrades();
    }

    public void UpdateVehicleUpgrades()
    {
        VehicleUpgrades vehicleUpgrades = vehicleLoader.GetSelectedVehicleUpgrades();
        VehicleMeta vehicleMeta = vehicleUpgrades.GetComponent<VehicleMeta>();
        vehicleName.text = vehicleMeta.vehicleName;

        //engine
        engineDetail.Initialize(vehicleUpgrades.stats.engineStat.GetCurrentStatLevel(vehicleUpgrades.engineUpgradeLevel, vehicleUpgrades.upgrades.engineUpgrades.Length - 1), vehicleUpgrades.stats.engineStat.maxLevel);
        // When a row's two values are equal, its bar switches to the full max-state display.
        gearboxDetail.Initialize(vehicleUpgrades.stats.gearboxStat.GetCurrentStatLevel(vehicleUpgrades.gearboxUpgradeLevel, vehicleUpgrades.upgrades.gearboxUpgrades.Length - 1), vehicleUpgrades.stats.gearboxStat.maxLevel);
        handlingDetail.Initialize(vehicleUpgrades.stats.handlingStat.GetCurrentStatLevel(vehicleUpgrades.handlingUpgradeLevel, vehicleUpgrades.upgrades.handlingUpgrades.Length - 1), vehicleUpgrades.stats.handlingStat.maxLevel);
        tireDetail.Initialize(vehicleUpgrades.stats.tireStat.GetCurrentStatLevel(vehicleUpgrades.tireUpgradeLevel, vehicleUpgrades.upgrades.tireUpgrades.Length - 1), vehicleUpgrades.stats.tireStat.maxLevel);
        fuelDetail.Initialize(vehicleUpgrades.stats.fuelStat.GetCurrentStatLevel(vehicleUpgrades.fuelUpgradeLevel, vehicleUpgrades.upgrades.fuelUpgrades.Length - 1), vehicleUpgrades.stats.fuelStat.maxLevel);
    }
}
