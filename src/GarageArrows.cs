/*
 * Drives the garage's left and right vehicle arrows. Each press moves the camera to the
 * neighbouring vehicle, then refreshes the upgrade panel, the stat board and the lock display. It
 * also hides whichever arrow would step past either end of the camera's position list.
 */
using UnityEngine;

public class GarageArrows : MonoBehaviour
{
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GarageVehicleCamera vehicleCamera;
    public GarageUpgradeManager upgradeManager;
    public GarageBoardDetailManager detailManager;
    public GarageVehicleLocked vehicleLock;

    void Start()
    {
        vehicleCamera.currentVehicleIndex = GamePreferences.preferences.GetSelectedVehicleIndex();
        PerformPositionCheck();
    }

    public void RightArrowPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        // The camera saves the new selection to preferences first, so the refreshes below read the
        // new vehicle.
        vehicleCamera.ShowNextVehicle();
        PerformPositionCheck();
        upgradeManager.UpdateVehicleUpgrades();
        detailManager.UpdateVehicleUpgrades();
        vehicleLock.OnVehicleChanged();
    }

    public void LeftArrowPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        vehicleCamera.ShowPreviousVehicle();
        PerformPositionCheck();
        upgradeManager.UpdateVehicleUpgrades();
        detailManager.UpdateVehicleUpgrades();
        vehicleLock.OnVehicleChanged();
    }

    /// <summary>
    /// Index 0 shows only the right arrow, the last index only the left arrow, and any other index
    /// shows both.
    /// </summary>
    void PerformPositionCheck()
    {
        rightArrow.SetActive(true);
        leftArrow.SetActive(true);

        if (vehicleCamera.currentVehicleIndex == 0)
        {
            rightArrow.SetActive(true);
            leftArrow.SetActive(false);
        }
        else if (vehicleCamera.currentVehicleIndex == (vehicleCamera.vehiclePositions.Length - 1))
        {
            rightArrow.SetActive(false);
            leftArrow.SetActive(true);
        }
    }
}
