/*
 * Counts a fuel supply down by elapsed physics time during play, turns it into a gauge value,
 * plays a low-fuel warning once, and fires an out-of-fuel callback at zero. InitializeFuel must
 * run first, because it sets the gauge scale and the play flag that FixedUpdate checks. ResetFuel
 * refills the tank. SetGameOver stops the countdown and lets any warning finish its clip.
 */
using UnityEngine;
using System.Collections;

public class VehicleFuelController : MonoBehaviour {

	private float durationAccum;
	public float maxFuelDuration;
	
	public delegate void OnOutOfFuel();
	public OnOutOfFuel outOfFuel;

	private float maxIndicatorValue;

	private bool isOutOfFuel;
	private bool isGameover;

	public AudioSource lowFuelSource;

	private bool isLowFuel;

	private bool isPlayState;

	private float currentFuelRemainder = 1f;

	public void InitializeFuel(float maxIndicatorValue){
		this.maxIndicatorValue = maxIndicatorValue;
		if(GameStateManager.manager.gameState == GameStateManager.GameState.PLAY_STATE){
			isPlayState = true;
		}
	}

	public void FixedUpdate(){

		if(!isPlayState)return;

		if(!isOutOfFuel && !isGameover){
			durationAccum+= Time.deltaTime;
			UpdateFuelRemainder();
		}
	}

	private void UpdateFuelRemainder(){
		// For example, 30 s used out of 60 gives 0.5. Past the maximum the clamp holds the value
		// at 0, which sets isOutOfFuel and ends the counting.
		float currentFuelDuration = 1 - (durationAccum/maxFuelDuration);
		currentFuelRemainder = Mathf.Clamp(currentFuelDuration, 0, 1f);
		if(GetCurrentIndicatorValue() < PanelFuelHand.lowFuelThreshold && !isLowFuel){
			LowFuel();
		}
		if(currentFuelRemainder == 0f){
			isOutOfFuel = true;
			NotifyOutOfFuel();
		}
	}

	public void SubscribeOutOfFuel(OnOutOfFuel subscriber){
		outOfFuel+= subscriber;
	}

	/// <summary>
	/// The warning is stopped only when a subscriber exists. It waits out the rest of the current
	/// clip in unscaled time.
	/// </summary>
	private void NotifyOutOfFuel(){
		if(outOfFuel != null){
			outOfFuel();
			StartCoroutine(StopWarning());
		}
	}

	private IEnumerator StopWarning(){
		yield return new WaitForSecondsRealtime(lowFuelSource.clip.length - lowFuelSource.time);
		lowFuelSource.Stop();
	}

	private void LowFuel(){

		isLowFuel = true;

		if(GamePreferences.preferences.isSoundOn){
			lowFuelSource.Play();
		}
	}

	public void ResetFuel(){
		durationAccum = 0f;
		currentFuelRemainder = 1f;
		isLowFuel = false;
		lowFuelSource.Stop();
	}

	public float GetCurrentIndicatorValue(){
		return currentFuelRemainder * maxIndicatorValue;
	}

	public void SetGameOver(){
		isGameover = true;
		if(lowFuelSource.isPlaying){
			StartCoroutine(StopWarning());
		}
	}
}
