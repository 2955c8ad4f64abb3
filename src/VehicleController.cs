/*
 * Turns player input into vehicle motion. Update polls the arrow keys and right shift into four
 * flags, and the public hook methods set the same flags for other callers. Each FixedUpdate reads
 * the flags and calls the motion and exhaust controllers, so motion changes happen on the physics
 * step. The booster skips the flags and is forwarded at once from Update or its hook.
 */
using UnityEngine;

public class VehicleController : MonoBehaviour
{

	/// <summary>
	/// These flags stay set until a key-up or the matching release hook clears them, whichever
	/// source set them.
	/// </summary>
	public bool accelerating = false;
	public bool braking = false;
	public bool isRotateCounterClockwise = false;
	public bool isRotateClockwise = false;
	public VehicleMotionController motionController;
	public VehicleExhaustController exhaustController;

	// =======================================================================================================
	// Unity methods

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		KeyboardListener ();
	}

	void FixedUpdate ()
	{
		UpdateMotionState ();
	}

	private void UpdateMotionState ()
	{
		// Exactly one branch runs each step; holding both pedals brakes, and only the
		// accelerate-only case speeds the exhaust up.
		if (!this.accelerating && !this.braking) {
			// Neither accelarting nor braking
			this.DecelerateExhaust ();
			this.SetMotionNeutral ();
		} else if (this.accelerating && this.braking) {
			// Accelerating and braking
			this.SetMotionBraking ();
			this.DecelerateExhaust ();
		} else if (this.accelerating) {
			// Accelerating
			this.SetMotionAccelerating ();
			this.AccelerateExhaust ();
		} else if (this.braking) {
			// Braking
			this.SetMotionBraking ();
			this.DecelerateExhaust ();
		}

		// The two rotation checks are independent, so both directions are sent in the same step
		// when both are held.
		if (this.isRotateClockwise) {
			this.RotateForward ();
		}

		if (this.isRotateCounterClockwise) {
			this.RotateBackward ();
		}
	}

	// =======================================================================================================
	// Private methods

	private void KeyboardListener ()
	{
		// GetKeyDown and GetKeyUp are true only on the frame of the change, so each flag keeps its
		// value between those frames.
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			this.accelerating = true;
		} else if (Input.GetKeyUp (KeyCode.UpArrow)) {
			this.accelerating = false;
		}

		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			this.braking = true;
		} else if (Input.GetKeyUp (KeyCode.DownArrow)) {
			this.braking = false;
		}

		if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			this.isRotateCounterClockwise = true;
		} else if (Input.GetKeyUp (KeyCode.LeftArrow)) {
			this.isRotateCounterClockwise = false;
		}

		if (Input.GetKeyDown (KeyCode.RightArrow)) {
			this.isRotateClockwise = true;
		} else if (Input.GetKeyUp (KeyCode.RightArrow)) {
			this.isRotateClockwise = false;
		}

		if (Input.GetKeyDown (KeyCode.RightShift)) {
			// Booster calls reach the motion controller straight away instead of waiting for
			// FixedUpdate.
			BoosterPressed ();
		} else if (Input.GetKeyUp (KeyCode.RightShift)) {
			BoosterReleased ();
		}
	}

	// =======================================================================================================
	// Motion state settings

	private void SetMotionAccelerating ()
	{
		this.motionController.SetMotionAccelerating ();
	}

	private void SetMotionBraking ()
	{
		this.motionController.SetMotionBraking ();
	}

	private void SetMotionNeutral ()
	{
		this.motionController.SetMotionNeutral ();
	}

	private void RotateBackward ()
	{
		this.motionController.RotateBackward ();
	}

	private void RotateForward ()
	{
		this.motionController.RotateForward ();
	}

	// =======================================================================================================
	// Exhaust manipulation

	private void AccelerateExhaust ()
	{
		this.exhaustController.GasPressed ();
	}

	private void DecelerateExhaust ()
	{
		this.exhaustController.GasReleased ();
	}

	private void BoosterActivated ()
	{
		this.motionController.BoosterPressed ();
	}
	
	private void BoosterDeactivated ()
	{
		this.motionController.BoosterReleased ();
	}


	// =======================================================================================================
	// Public hooks

	public void GasPressed ()
	{
		// Sets the same flag as the up arrow; the hooks below mirror the keyboard for callers
		// outside this class.
		this.accelerating = true;
	}

	public void GasReleased ()
	{
		this.accelerating = false;
	}

	public void BrakePressed ()
	{
		this.braking = true;
	}

	public void BrakeReleased ()
	{
		this.braking = false;
	}

	public void RotateLeftPressed ()
	{
		this.isRotateCounterClockwise = true;
	}

	public void RotateLeftReleased ()
	{
		this.isRotateCounterClockwise = false;
	}

	public void RotateRightPressed ()
	{
		this.isRotateClockwise = true;
	}

	public void RotateRightReleased ()
	{
		this.isRotateClockwise = false;
	}

	public void BoosterPressed ()
	{
		BoosterActivated ();
	}

	public void BoosterReleased ()
	{
		BoosterDeactivated ();
	}
}
