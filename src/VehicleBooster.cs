/*
 * Drives a timed horizontal push on the vehicle's Rigidbody2D and spends a limited stock of
 * boosters. The stock and the partly used tank sit in static fields, so they survive a mission
 * restart. Start finds the tagged pedal and fills the stock from purchases. BoosterPressed and
 * BoosterReleased switch the boost on and off together with effects, sound and camera shake.
 * FixedUpdate burns time while the booster is pressed, spends one booster each time a full
 * duration runs out, and sends the remaining fraction and count to the pedal on every physics
 * step.
 */
using UnityEngine;

public class VehicleBooster : MonoBehaviour {

	public float boostForce;
	public float boostDuration;

	public bool isBoosterPressed;

	public static float elapsedBoostDuration;
	public  static float totalBoostDuration;
	public static int boostersCount;

	/// <summary>
	/// Initialize reads this flag and clears it, so the merge path below runs once for each
	/// restart.
	/// </summary>
	public static bool isRestartingMission;

	private BoosterPedal pedal;
	public BoosterEffectController effectController;

	private BoosterSoundController soundController;

	void Start(){ 

		soundController = effectController.GetComponent<BoosterSoundController>();
		GameObject pedalGo = GameObject.FindGameObjectWithTag("Booster Pedal");
		if(pedalGo != null){
			pedal = pedalGo.GetComponent<BoosterPedal>();
			Initialize(GamePreferences.preferences.ConsumeBoostersPurchased());
		}
	}

	private void Initialize(int boosters){

		totalBoostDuration = boostDuration;

		if(!isRestartingMission){//this is the first time
			boostersCount = boosters;
			elapsedBoostDuration = 0;
		}
		else{
			isRestartingMission = false;
			// On a restart, new purchases are added to the leftover stock and capped at 3. For
			// example, 2 left plus 2 bought gives 4, which empties the partly burned tank and is
			// clamped to 3.
			int targetBoostersCount = boostersCount + boosters;
			if(targetBoostersCount > 3){
				elapsedBoostDuration = 0;
			}
			boostersCount = Mathf.Clamp(targetBoostersCount, 0, 3);
		}

		if(boostersCount == 0){
			pedal.BoostersPurcahsed(false);
		}
		else{
			pedal.BoostersPurcahsed(true);
		}


	}

	void FixedUpdate(){

		if(isBoosterPressed){
			if(elapsedBoostDuration < boostDuration){
				elapsedBoostDuration+= Time.deltaTime;
				ApplyBoostForce();
			}
			else{
				// A step that finds the tank empty applies no force. It resets the timer and
				// spends one booster, and boosting goes on with the next tank while any remain.
				elapsedBoostDuration = 0f;
				boostersCount --;
				effectController.ReloadBoosterTank();
				if(boostersCount == 0){
					isBoosterPressed = false;
					effectController.BoosterDeactivated();
					soundController.DeactivateBooster();
					GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>().OnBoosterReleased();
				}
			}
		}
		// pedal stays null when no tagged object was found, and then Initialize never ran.
		if(pedal != null){
			pedal.UpdateBoost(GetCurrentBoostRemainder(), boostersCount);
		}
	}

	void ApplyBoostForce(){
		GetComponent<Rigidbody2D>().AddForce(new Vector2(boostForce, 0f));
	}

	public void BoosterPressed(){

		if(isBoosterPressed)return;

		if(boostersCount > 0){
			isBoosterPressed = true;
			effectController.BoosterActivated();
			soundController.ActivateBooster();
			GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>().OnBoosterPressed();
		}
	}
	
	public void BoosterReleased(){
		if(!isBoosterPressed)return;
		effectController.BoosterDeactivated();
		soundController.DeactivateBooster();
		isBoosterPressed = false;
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>().OnBoosterReleased();
	}

	/// <summary>
	/// With boostDuration 2 and 1.5 elapsed, this returns 0.25; with no boosters left it returns 0.
	/// </summary>
	public float GetCurrentBoostRemainder(){
		if(boostersCount > 0){
			return 1f - (elapsedBoostDuration/boostDuration);
		}
		else return 0f;
	}
}
