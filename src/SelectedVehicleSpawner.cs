using UnityEngine;

/// <summary>
/// Placed at a play scene's start point: puts the vehicle shown in the garage there, named "Vehicle",
/// in Awake, so it is in the scene before any Start looks it up by its tag.
/// </summary>
public class SelectedVehicleSpawner : MonoBehaviour
{
    private void Awake()
    {
        GameObject vehicle = Instantiate(GamePreferences.preferences.selectedVehicle, transform.position, Quaternion.identity);
        vehicle.name = "Vehicle";
    }
}
