/*
 * Rotates a gauge hand about z between two angles by a fraction; e.g. -90 to 90 at 0.25 gives -45.
 */
using UnityEngine;

public class GameplayPanelHand : MonoBehaviour
{
    public float minAmountAngle;
    public float maxAmountAngle;

    public void UpdateAmount(float percentage)
    {
        float calculatedRotation = minAmountAngle + (maxAmountAngle - minAmountAngle) * percentage;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, calculatedRotation));
    }
}
