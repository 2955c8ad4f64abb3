/*
 * Plays menu and gameplay music and UI sound effects through one instance that persists across
 * scenes and is reached by the static instance field. Music goes through themeSource, button
 * clicks through the component's own AudioSource, and purchase and upgrade sounds through
 * purchaseSource. Each is gated by the sound or music flag in GamePreferences. Theme changes run a
 * coroutine that fades the old clip out and the new one in, and separate coroutines lower or
 * restore the theme volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class UISoundEffectController : MonoBehaviour
{

	public AudioClip menuThemeSong;
	public AudioClip gameplayThemeSong;
	public AudioClip buttonClick;
	public AudioClip purchaseSound;
	public AudioClip upgradeSound;


	/// <summary>
	/// Set by the first instance to wake; any later copy destroys its own GameObject.
	/// </summary>
	public static UISoundEffectController instance;

	private AudioSource audioSource;

	public AudioSource themeSource;

	public float fadeOutDuration = 0.1f;
	public float menuVolume = 0.5f;
	public float gameplayVolume = 0.35f;

	public AudioSource purchaseSource;


	// =======================================================================================================
	// Implementation

	private void Awake ()
	{
		//Singleton enforcement
		if (instance != null) {
			Destroy (gameObject);
		} else {
			instance = this;
			// Kept across scene loads so the music and the instance carry on.
			DontDestroyOnLoad (gameObject);
		}
	}

	private void Start ()
	{
		this.audioSource = this.GetComponent<AudioSource> ();

		// The first theme change happens here, so the menu theme fades in at startup, or with
		// music off it is only assigned.
		ChangeToMenuThemeSong ();
	}

	public void PlayButtonClick ()
	{
		if (GamePreferences.preferences.isSoundOn) {
			this.PlaySoundEffect (buttonClick);
		}
	}

	public void PlayPurchaseSound ()
	{
		if (GamePreferences.preferences.isSoundOn) {
			// Purchase and upgrade share one source, so starting either cuts off the other.
			this.purchaseSource.clip = purchaseSound;
			this.purchaseSource.Play ();
		}
	}

	public void PlayUpgradeSound ()
	{
		if (GamePreferences.preferences.isSoundOn) {
			this.purchaseSource.clip = upgradeSound;
			this.purchaseSource.Play ();
		}
	}

	// =======================================================================================================
	// Private methods

	private void PlaySoundEffect (AudioClip clip)
	{
		if (GamePreferences.preferences.isSoundOn) {
			this.audioSource.clip = clip;
			this.audioSource.Play ();
		}
	}

	public void PlayMenuThemeSong ()
	{
		if (GamePreferences.preferences.isMusicOn) {
			this.themeSource.clip = menuThemeSong;
			this.themeSource.Play ();
		}
	}

	public void StopThemeSong ()
	{
		themeSource.Stop();
	}

	public void PlayGameplayThemeSong ()
	{
		if (GamePreferences.preferences.isMusicOn) {
			this.themeSource.clip = gameplayThemeSong;
			this.themeSource.Play ();
		}
	}

	// =======================================================================================================
	// Public helper methods

	public void ChangeToGameplayThemeSong ()
	{
		if (GamePreferences.preferences.isMusicOn) {
			StartCoroutine (SwitchFadeThemeSong (gameplayThemeSong, gameplayVolume));
		} else {
			// With music off the clip and volume are still set without playing, so a later
			// TurnMusicOn resumes the right theme at its volume.
			this.themeSource.clip = gameplayThemeSong;
			this.themeSource.volume = gameplayVolume;
		}
	}

	public void ChangeToMenuThemeSong ()
	{
		if (GamePreferences.preferences.isMusicOn) {
			StartCoroutine (SwitchFadeThemeSong (menuThemeSong, menuVolume));
		} else {
			this.themeSource.clip = menuThemeSong;
			this.themeSource.volume = menuVolume;
		}
	}

	public void LowerThemeSongVolume ()
	{
		StartCoroutine (this.LowerVolume ());
	}

	public void ReverseThemeSongVolume ()
	{
		StartCoroutine (this.HigherVolume ());
	}

	private IEnumerator LowerVolume ()
	{
		float accum = 0;
		// Halves the current volume over 300 ms in steps of 1/60 s of real time, so the fade still
		// runs when Time.timeScale is 0.
		float duration = 300f / 1000f;
		float initialVolume = themeSource.volume;
		float targetVolume = initialVolume / 2;
		while (accum <= duration) {
			accum += 1f / 60f;
			themeSource.volume = targetVolume + (initialVolume - targetVolume) * (1 - (accum / duration));
			yield return new WaitForSecondsRealtime(1f / 60f);
		}
		themeSource.volume = targetVolume;
	}

	private IEnumerator HigherVolume ()
	{
		float accum = 0;
		float duration = 300f / 1000f;
		float initialVolume = themeSource.volume;
		// Restores toward gameplayVolume, not toward the volume from before the lowering.
		float targetVolume = gameplayVolume;
		while (accum <= duration) {
			accum += 1f / 60f;

			themeSource.volume = targetVolume + (initialVolume - targetVolume) * (1 - (accum / duration));
			yield return new WaitForSecondsRealtime(1f / 60f);
		}

		themeSource.volume = targetVolume;
	}

	private IEnumerator SwitchFadeThemeSong (AudioClip newClip, float newVolume)
	{
		float accum = 0;
		float initialVolume = themeSource.volume;
		// The fade advances accum by 1/60 per rendered frame rather than by elapsed time, so with
		// the default 0.1 each half lasts about six frames.
		while (accum <= fadeOutDuration) {
			accum += 1f / 60f;
			themeSource.volume = initialVolume * (1 - (accum / fadeOutDuration));
			yield return null;
		}

		print ("changed theme song");
		themeSource.Stop ();
		themeSource.clip = newClip;
		themeSource.Play ();

		accum = 0;
		while (accum <= fadeOutDuration) {
			accum += 1f / 60f;
			themeSource.volume = newVolume * (accum / fadeOutDuration);
			yield return null;
		}
		themeSource.volume = newVolume;
	}

	public void TurnSoundOn() 
	{
		GamePreferences.preferences.SetSoundOn ();
	}

	public void TurnSoundOff() 
	{
		GamePreferences.preferences.SetSoundOff ();
	}

	public void TurnMusicOn() 
	{
		// Play resumes whichever clip the change methods last assigned.
		themeSource.Play ();
		GamePreferences.preferences.SetMusicOn ();
	}

	public void TurnMusicOff()
	{
		themeSource.Stop ();
		GamePreferences.preferences.SetMusicOff ();
	}
}
