/*
 * Garage back button: plays a click and returns to the map scene.
 */
using UnityEngine;

public class GarageHeader : MonoBehaviour
{
    public void OnBackButtonPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        GameStateManager.manager.LaunchMapScene();
    }
}
