/*
 * Drives the booster particle effect. Activation starts the particle system and ramps its particle
 * cap from zero up to maxParticlesCount over easeInDuration; deactivation cancels that ramp and
 * stops emission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class that controls the effect at the bottom of the vehicle
/// </summary>
public class BoosterEffectController : MonoBehaviour {

    private ParticleSystem ps;
    private ParticleSystem.MainModule mainModule;

    public float easeInDuration = 0.5f;
    public int maxParticlesCount = 50;

    private void Start()
    {
        ps = GetComponent<ParticleSystem>();
        mainModule = ps.main;
    }

    public void BoosterActivated()
    {
        ps.Play();
        StartCoroutine(EaseInEffect());
    }

    public void BoosterDeactivated()
    {
        // Stopping the coroutines first keeps a running ease-in from raising the cap after the
        // effect has stopped.
        StopAllCoroutines();
        ps.Stop();
    }

    public void ReloadBoosterTank()
    {
        GetComponentInChildren<ParticleSystem>().Play();
    }

    private IEnumerator EaseInEffect()
    {
        float accum = 0f;

        while (accum < easeInDuration)
        {
            accum += Time.deltaTime;

            // With easeInDuration 0.5, maxParticlesCount 50 and a 0.1 s frame, the first step sets
            // round(50 × 0.2) = 10.
            mainModule.maxParticles = Mathf.RoundToInt(maxParticlesCount * (accum / easeInDuration));

            yield return null;
        }
        // The last loop pass can go past the limit (0.45 + 0.1 gives 55), so the cap is set to
        // exactly maxParticlesCount at the end.
        mainModule.maxParticles = maxParticlesCount;
    }
}
