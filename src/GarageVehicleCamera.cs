/*
 * Moves the garage camera between fixed vehicle positions. It takes the current index from
 * preferences on start. Each step to the next or previous vehicle saves the new index as the
 * selection, stops any running move and eases from the camera's current position to the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageVehicleCamera : MonoBehaviour
{
    public float transitionDuration;
    public Vector3[] vehiclePositions;

    public int currentVehicleIndex;

    void Start()
    {
        currentVehicleIndex = GamePreferences.preferences.GetSelectedVehicleIndex();
        transform.position = vehiclePositions[currentVehicleIndex];
    }

    public void ShowPreviousVehicle()
    {
        // The index must stay within vehiclePositions; GarageArrows hides the arrow that would
        // step past either end.
        currentVehicleIndex--;
        GamePreferences.preferences.SetSelectedVehicle(currentVehicleIndex);
        StopAllCoroutines();
        // Starting from the current position lets a new press redirect a move already under way.
        StartCoroutine(LerpToVehicle(vehiclePositions[currentVehicleIndex], transform.position));
    }

    public void ShowNextVehicle()
    {
        currentVehicleIndex++;
        GamePreferences.preferences.SetSelectedVehicle(currentVehicleIndex);
        StopAllCoroutines();
        StartCoroutine(LerpToVehicle(vehiclePositions[currentVehicleIndex], transform.position));
    }

    IEnumerator LerpToVehicle(Vector3 destination, Vector3 initialPosition)
    {
        float elapsedTime = 0;
        float t = 0;
        float x = 0;
        while (elapsedTime <= transitionDuration)
        {
            elapsedTime += Time.deltaTime;
            x = elapsedTime / transitionDuration;
            t = x = x * x * x * (x * (6f * x - 15f) + 10f);
            // x is not clamped, but Vector3.Lerp clamps t to 0..1, and the position is snapped to
            // the destination after the loop.
            transform.position = Vector3.Lerp(initialPosition, destination, t);
            yield return null;
        }

        transform.position = destination;
    }
}
