using UnityEngine;

/// <summary>
/// A fuel panel hand that turns with the vehicle's fuel indicator, and ends the run through the
/// pop ups manager when the tank runs dry.
/// </summary>
public class PanelFuelHand : GameplayPanelHand {

    /// <summary>
    /// Gauge value under which the vehicle plays its low fuel warning.
    /// </summary>
    public static float lowFuelThreshold = 0.2f;

    /// <summary>
    /// The vehicle's fuel controller
    /// </summary>
    private VehicleFuelController fuelController;

    private void Start()
    {
        //Query the vehicle's fuel controller.
        fuelController = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleFuelController>();

        // An empty tank ends the run.
        fuelController.SubscribeOutOfFuel(PopUpManager.instance.OnOutOfFuel);
    }

    private void FixedUpdate()
    {
        UpdateAmount(fuelController.GetCurrentIndicatorValue());
    }
}
