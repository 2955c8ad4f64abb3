/*
 * Runs the booster dialogue's show and hide animations. When the player starts, it stores the
 * garage's chosen vehicle in preferences and launches the play scene. Both hide paths go through
 * one coroutine, which waits for the current animator clip to finish before deactivating the
 * object. The isHiding flag turns any hide request made during that wait into a no-op.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoosterDialogue : MonoBehaviour
{
    public GarageVehicleLoader vehicleLoader;

    /// <summary>
    /// True from the start of DisableDelay until it ends; it blocks overlapping hide requests.
    /// </summary>
    private bool isHiding;

    public void OnShowPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Show");
    }

    public void OnHidePressed()
    {
        if (isHiding)
        {
            return;
        }

        UISoundEffectController.instance.PlayButtonClick();
        StartCoroutine(DisableDelay(false));
    }

    /// <summary>
    /// Same as the parameterless version but plays no click, because OnStartPressed plays its own.
    /// </summary>
    public void OnHidePressed(bool flyUp)
    {
        if (isHiding)
        {
            return;
        }

        StartCoroutine(DisableDelay(flyUp));
    }

    /// <summary>
    /// After Play it waits one frame, so the clip info read next belongs to the newly started
    /// state, then waits that clip's length.
    /// </summary>
    IEnumerator DisableDelay(bool flyUp)
    {
        isHiding = true;
        if (flyUp)
        {
            GetComponent<Animator>().Play("Fly Up");
            yield return null;
            yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
            gameObject.SetActive(false);
            // The garage camera saved the selected index to preferences when it changed, so the
            // prefab and the index stored here refer to the same vehicle.
            GamePreferences.preferences.selectedVehicle = vehicleLoader.GetVehiclePrefab();
            GamePreferences.preferences.vehicleSelectedIndex = vehicleLoader.vehicleCamera.currentVehicleIndex;
            GamePreferences.preferences.SetSelectedVehicle(vehicleLoader.vehicleCamera.currentVehicleIndex);
            GameStateManager.manager.LaunchPlayScene();
        }
        else
        {
            GetComponent<Animator>().Play("Hide");
            yield return null;
            yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
            gameObject.SetActive(false);
        }

        isHiding = false;
    }

    public void OnStartPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        OnHidePressed(true);
    }
}
