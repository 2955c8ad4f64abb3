/*
 * Restarts one stat row's bar display with the current and maximum stat values.
 */
using UnityEngine;

public class GarageBoardDetail : MonoBehaviour
{
    public GarageBoardDetailState normalState;

    public void Initialize(float currentStatProgress, float maxStatProgress)
    {
        // Turning the object off and on stops any coroutines still animating on it before new ones
        // start.
        normalState.gameObject.SetActive(false);
        normalState.gameObject.SetActive(true);
        normalState.Initialize(currentStatProgress, maxStatProgress);
    }
}
