/*
 * Shows an on or off graphic for the stored FPS preference and flips it on each press, writing the
 * new choice through GamePreferences.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsToggle : MonoBehaviour 
{	
	public GameObject onState;
	public GameObject offState;

	private bool isOn = false;

	void Start()
	{
		// IsFpsOn rereads storage, so the first graphic follows the saved value.
		isOn = GamePreferences.preferences.IsFpsOn ();

		if (isOn) 
		{
			offState.SetActive (false);
			onState.SetActive (true);

		} 
		else 
		{
			offState.SetActive (true);
			onState.SetActive (false);
		}
	}

	public void OnButtonPressed()
	{
		UISoundEffectController.instance.PlayButtonClick ();

		isOn = !isOn;

		if (isOn) 
		{
			offState.SetActive (false);
			onState.SetActive (true);

			GamePreferences.preferences.SetFpsOn ();
		} 
		else 
		{
			offState.SetActive (true);
			onState.SetActive (false);

			GamePreferences.preferences.SetFpsOff ();
		}
	}

}
