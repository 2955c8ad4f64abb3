/*
 * Detects a vehicle stuck inside this trigger. Time spent by a Vehicle-layer collider inside the
 * trigger is added up, and after trapDelay seconds PopUpManager is notified once.
 */
using UnityEngine;

public class TrapDetector : MonoBehaviour {

    public float trapDelay = 5;

    int vehicleLayer;
    float trappedAccum;
    bool isTrapped;

    void Start() {
        vehicleLayer = LayerMask.NameToLayer("Vehicle");
    }

    void OnTriggerEnter2D(Collider2D collider) {

        if (collider.gameObject.layer == vehicleLayer) {
            // Re-entering restarts the count, so only one continuous stay is measured.
            trappedAccum = 0;
        }
    }

    void OnTriggerStay2D(Collider2D collider) {

        if (collider.gameObject.layer == vehicleLayer && !isTrapped) {

            trappedAccum += Time.deltaTime;

            // With trapDelay 5, this fires once after five seconds of staying inside. isTrapped
            // then stops any further counting.
            if (trappedAccum >= trapDelay) {
                isTrapped = true;
                VehicleIsTrapped();
            }
        }
    }

    void VehicleIsTrapped() {
        PopUpManager.instance.OnVehicleTrapped();
    }
}
