/*
 * Plays booster sounds on a required AudioSource. Activation plays the launch clip and, once that
 * clip's length has passed, switches to a looping clip. Deactivation cancels that switch and plays
 * the end clip, and game over fades the volume to zero over about a second. Each Play is skipped
 * when sound is off, but the clips are still swapped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BoosterSoundController : MonoBehaviour {

    public AudioClip boosterLaunch, boosterLooped, boosterEnd;

    private AudioSource source;

    // Use this for initialization
    private void Start () {
        source = GetComponent<AudioSource>();
        source.volume = 0.8f;
    }
	
    /// <summary>
    /// Activates the booster.
    /// </summary>
    public void ActivateBooster()
    {
        if (source.isPlaying) source.Stop();
        source.loop = false;
        source.clip = boosterLaunch;
        
        if (GamePreferences.preferences.isSoundOn) source.Play();
        
        // The coroutine waits for the launch clip's length, so that clip has to be assigned before
        // it starts.
        StartCoroutine(PlayLoopedEffect());
    }

    /// <summary>
    /// Plays the looped effect of the booster.
    /// </summary>
    /// <returns>The looped effect.</returns>
    private IEnumerator PlayLoopedEffect()
    {
        yield return new WaitForSeconds(source.clip.length);

        source.Stop();

        source.clip = boosterLooped;
        source.loop = true;

        if (GamePreferences.preferences.isSoundOn) source.Play();
    }

    /// <summary>
    /// Deactivates the booster.
    /// </summary>
    public void DeactivateBooster()
    {
        // This cancels a pending switch to the looped clip, which would otherwise replace the end
        // clip.
        StopAllCoroutines();

        if (source.isPlaying) source.Stop();
        source.loop = false;

        source.clip = boosterEnd;

        if (GamePreferences.preferences.isSoundOn) source.Play();
    }

    /// <summary>
    /// Stops the booster sound when the game is over.
    /// </summary>
    public void GameFinished()
    {
        StartCoroutine(CalmDown());
    }

    private IEnumerator CalmDown()
    {
        float accum = 0;
        float duration = 1;
        float volumeStarted = source.volume;

        // Steps of 1/60 s in real time keep the fade running even when Time.timeScale is 0;
        // starting from 0.8, the volume is 0.4 halfway through.
        while (accum <= duration)
        {
            source.volume = volumeStarted * (1 - (accum / duration));
            accum += 1f / 60f;
            yield return new WaitForSecondsRealtime(1f / 60f);
        }

        source.Stop();
    }
}
