/*
 * Maps the vehicle index selected in preferences to that vehicle's upgrade component and prefab,
 * and hides the fence over each unlocked vehicle. Vehicle 0 has no fence, so vehicle i uses
 * lockedFences[i - 1].
 */
using UnityEngine;

public class GarageVehicleLoader : MonoBehaviour
{
    public GarageVehicleCamera vehicleCamera;

    public VehicleUpgrades[] vehicleUpgrades;
    public GameObject[] lockedFences;

    public GameObject[] vehiclePrefabs;

    void Start()
    {
        for (int i = 1; i < vehicleUpgrades.Length; i++)
        {
            if (vehicleUpgrades[i].GetComponent<VehicleMeta>().isUnlocked)
            {
                lockedFences[i - 1].gameObject.SetActive(false);
            }
        }
    }

    public VehicleUpgrades GetSelectedVehicleUpgrades()
    {
        return vehicleUpgrades[GamePreferences.preferences.GetSelectedVehicleIndex()];
    }

    public GameObject GetVehiclePrefab()
    {
        return vehiclePrefabs[GamePreferences.preferences.GetSelectedVehicleIndex()];
    }

    public void OnVehiclePurchased()
    {
        // Clears the fence of the vehicle the camera currently shows.
        lockedFences[vehicleCamera.currentVehicleIndex - 1].gameObject.SetActive(false);
    }
}
