/*
 * Moves the vehicle by swapping the motor on both wheel joints between three preset JointMotor2D
 * values: accelerating, braking and neutral. It tilts the body with torque. Start builds the
 * motors from inspector values, so those values must be set before Start runs. FixedUpdate
 * rescales only the accelerating motor's torque from the engine's rpm on each step. Booster calls
 * pass straight to VehicleBooster on the same object.
 */
using UnityEngine;

public class VehicleMotionController : MonoBehaviour {

	private JointMotor2D acceleratingMotor;
	private JointMotor2D neutralMotor;
	private JointMotor2D reversingMotor;

	private Rigidbody2D body;
	private VehicleEngine vehicleEngine;
	private VehicleBooster vehicleBooster;

	public float acceleratingTorque;

	public float maxSpeed;

	public float maxReverseSpeed;

	public float neutralTorque;

	public float rotationForce; 

	public WheelJoint2D rearWheelJoint;

	public WheelJoint2D frontWheelJoint;

	void Start () {
		//Acceleration turning one direction.
		acceleratingMotor = new JointMotor2D();
		acceleratingMotor.maxMotorTorque = acceleratingTorque;
		// The two motors turn the wheels in opposite directions only if maxSpeed and
		// maxReverseSpeed have the same sign.
		acceleratingMotor.motorSpeed = -maxSpeed;

		//Reverse.
		reversingMotor = new JointMotor2D();
		reversingMotor.maxMotorTorque = acceleratingTorque;
		reversingMotor.motorSpeed = maxReverseSpeed;

		//Apply this to car when neutral.
		neutralMotor = new JointMotor2D();
		neutralMotor.maxMotorTorque = neutralTorque;
		neutralMotor.motorSpeed = 0;

		body = GetComponent<Rigidbody2D>();
		vehicleEngine = GetComponent<VehicleEngine>();
		vehicleBooster = GetComponent<VehicleBooster>();
	}

	void FixedUpdate(){
		// JointMotor2D is a struct, so this changes only the stored copy. The joints get the new
		// torque the next time SetMotionAccelerating assigns the motor.
		acceleratingMotor.maxMotorTorque = vehicleEngine.GetCurrentRpmPercentage(acceleratingTorque);
	}

	public void SetMotionAccelerating(){
		vehicleEngine.Acclerate();
		rearWheelJoint.useMotor = true;
		frontWheelJoint.useMotor = true;
		rearWheelJoint.motor = acceleratingMotor;
		frontWheelJoint.motor = acceleratingMotor;
	}
	
	public void SetMotionBraking(){
		vehicleEngine.Decelerate();
		rearWheelJoint.useMotor = true;
		frontWheelJoint.useMotor = true;
		rearWheelJoint.motor = reversingMotor;
		frontWheelJoint.motor = reversingMotor;

	}

	public void SetMotionNeutral(){
		vehicleEngine.Decelerate();
		rearWheelJoint.useMotor = true;
		frontWheelJoint.useMotor = true;
		rearWheelJoint.motor = neutralMotor;
		frontWheelJoint.motor = neutralMotor;
	}

	//These send forces to rigidbody to rotate it.
	public void RotateBackward(){
		body.AddTorque(rotationForce);
	}

	public void RotateForward(){
		body.AddTorque(-rotationForce);
	}

	public void BoosterPressed(){
		vehicleBooster.BoosterPressed();
	}

	public void BoosterReleased(){
		vehicleBooster.BoosterReleased();
	}
	
}
