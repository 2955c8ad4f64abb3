/*
 * Sets exhaust smoke density from the engine sound's rev value while the game is in the play
 * state. It also forwards gas presses and releases to the EngineSoundController on the same
 * GameObject.
 */
using UnityEngine;

public class VehicleExhaustController : MonoBehaviour
{
	public float minimumEmissionRate;
	public float maximumEmissionRate;
	public float emissionGainRate;
	public float emissionLossRate;

	private ParticleSystem particles;
	private bool isGasPressed = false;
	private EngineSoundController soundController;

	private bool isPlayState;

	// =======================================================================================================
	// Unity methods

	// Use this for initialization
	void Start ()
	{
		this.particles = this.GetComponent<ParticleSystem> ();
		this.soundController = this.GetComponent<EngineSoundController> ();

		// Checked once at Start, so a later change of game state doesn't turn the smoke update on
		// or off.
		if (GameStateManager.manager.gameState == GameStateManager.GameState.PLAY_STATE) {
			this.isPlayState = true;	
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!this.isPlayState) {
			return;
		}
		
		var rateOverTimeRange = this.maximumEmissionRate - this.minimumEmissionRate;
		// The rate is the range times currentRevLimit, then clamped; with min 5, max 50 and a rev
		// value of 0.5 it is 22.5.
		var proposedRateOverTime = Mathf.Clamp (rateOverTimeRange * this.soundController.currentRevLimit, minimumEmissionRate, maximumEmissionRate);
		
		// The emission module is a handle to the system, so setting its rate through this local
		// copy changes the particles.
		var emission = this.particles.emission;
		emission.rateOverTime = new ParticleSystem.MinMaxCurve (proposedRateOverTime);
	}

	// =======================================================================================================
	// Public methods
	
	public void GasPressed ()
	{
		this.isGasPressed = true;
		this.soundController.GasPressed ();
	}

	public void GasReleased ()
	{
		this.isGasPressed = false;
		this.soundController.GasReleased ();
	}
}
