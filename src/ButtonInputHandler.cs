/*
 * Forwards UI button press and release events for gas, brake, left and right rotation, and booster
 * to the VehicleController on the object tagged "Vehicle".
 */
using UnityEngine;

public class ButtonInputHandler : MonoBehaviour {

    VehicleController vehicleController;

    void Start () 
	{
        // The controller is looked up once, in Start. The tagged vehicle must therefore exist by
        // then, and every handler relies on Start having already run.
        vehicleController = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleController>();
	}
	
	public void GasPressed()
    {
        vehicleController.GasPressed();
    }

    public void GasReleased()
    {
        vehicleController.GasReleased();
    }

    public void BrakePressed()
    {
        vehicleController.BrakePressed();
    }

    public void BrakeReleased()
    {
        vehicleController.BrakeReleased();
    }

    public void RotateLeftPressed()
    {
        vehicleController.RotateLeftPressed();
    }

    public void RotateLeftReleased()
    {
        vehicleController.RotateLeftReleased();
    }

    public void RotateRightPressed()
    {
        vehicleController.RotateRightPressed();
    }

    public void RotateRightReleased()
    {
        vehicleController.RotateRightReleased();
    }

    public void BoosterPressed()
    {
        vehicleController.BoosterPressed();
    }

    public void BoosterReleased()
    {
        vehicleController.BoosterReleased();
    }

}
