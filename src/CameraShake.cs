/*
 * Shakes the camera by moving its local position toward random points inside a circle. An
 * explosion shake runs for 0.75 s in 0.035 s steps, and the radius shrinks linearly to zero. A
 * booster shake keeps picking targets within a 0.05 radius every 0.075 s while the booster flag is
 * set, then eases back to the origin. The space key triggers an explosion shake. Both shakes move
 * toward Vector3.zero plus an offset, so the rest position is the parent's origin.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour {

    // for temp use
    private bool isBoosterPressed;
    private Coroutine boosterShake;

    // for temp use
    private float explosionShakeDuration = 0.75f;
    private float explosionOscilationDuration = 0.035f;
    private float explosionShakeFactor = 0.4f;

    private float boostOscilationDuration = 0.075f;
    private float boostShakeFactor = 0.05f;

    void Start ()
    {
		
	}
	
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnExplosionShake();
        }
    }

    //on explode
    public void OnExplosionShake()
    {
        StartCoroutine(ExplosionShakeAnimation());
    }

    private IEnumerator ExplosionShakeAnimation()
    {
        float accum = 0;
        while (accum <= explosionShakeDuration)
        {
            Vector3 targetOscilation = Vector3.zero;
            Vector3 startPosition = transform.localPosition;

            // Once a full step no longer fits in the remaining time, the target becomes the origin
            // so the shake settles there. For example, at accum 0.3 the radius is 0.4*(1-0.3/0.75)
            // = 0.24.
            if (accum + explosionOscilationDuration <= explosionShakeDuration)
            {
                targetOscilation = Vector3.zero + (Vector3)Random.insideUnitCircle * (explosionShakeFactor * (1 - (accum / explosionShakeDuration)));
                startPosition = transform.localPosition;
            }
            else
            {
                targetOscilation = Vector3.zero;
                startPosition = transform.localPosition;
            }

            // apply shake, but fade off towards end
            float subAccum = 0;
            while (subAccum <= explosionOscilationDuration)
            {
                // Both timers advance together, so the outer loop ends once the inner steps have
                // used up the total duration.
                accum += Time.deltaTime;
                subAccum += Time.deltaTime;

                transform.localPosition = Vector3.Lerp(startPosition, targetOscilation, Mathf.Clamp(subAccum / explosionOscilationDuration,0,1));
                yield return null;
            }// subAccum close


        }// accum close

    }



    //on booster pressed
    public void OnBoosterPressed()
    {
        isBoosterPressed = true;
        // Each press starts a new coroutine, stopping the last one so two loops never run together;
        // the loop runs until release clears the flag.
        if (boosterShake != null) StopCoroutine(boosterShake);
        boosterShake = StartCoroutine(BoosterShake());
    }

    //on booster released
    public void OnBoosterReleased()
    {
        isBoosterPressed = false;
    }

    private IEnumerator BoosterShake()
    {
        // The flag is checked only between steps, so a release lets the current 0.075 s step
        // finish before the camera eases back.
        while (isBoosterPressed)
        {
            Vector3 targetOscilation = Vector3.zero + (Vector3)Random.insideUnitCircle * boostShakeFactor;
            Vector3 startPosition = transform.localPosition;

            float subAccum = 0;
            while (subAccum <= boostOscilationDuration)
            {
                subAccum += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(startPosition, targetOscilation, Mathf.Clamp(subAccum / boostOscilationDuration, 0, 1));
                yield return null;
            }// subAccum close

        }//while close


        // Eases from wherever the last step ended back to the origin over one step duration.
        Vector3 neutralPos = Vector3.zero;
        Vector3 sp = transform.localPosition;
        float accum = 0;
        while (accum <= boostOscilationDuration)
        {
            accum += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(sp, neutralPos, Mathf.Clamp(accum / boostOscilationDuration, 0, 1));
            yield return null;
        }
    

    }






}
