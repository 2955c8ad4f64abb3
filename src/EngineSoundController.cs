/*
 * Sets engine volume and pitch on each physics step from a smoothed rev value. The rev target
 * rises with the average wheel joint speed relative to the motor's max speed and falls with body
 * speed relative to an estimated top speed. currentRevLimit then moves a fraction revLerp toward
 * that target. Playback starts only if sound is on, and updates run only in the play state.
 * GameFinished stops the updates and fades the volume to zero over about one second of real time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EngineSoundController : MonoBehaviour {

    [System.Serializable]
    public class Range
    {
        public float min;
        public float max;

        public float Difference()
        {
            return max - min;
        }
    }

    public Range volumeRange;
    public Range pitchRange;

    private AudioSource source;

    // temp
    private bool isPressed;

    private float accum;
    private float accumBounce;

    private bool isPlayState;


    private Rigidbody2D vehicleBody;
    private WheelJoint2D[] joints;

    public float currentJointProgress;
    public  float currentSpeedProgress;
    public  float currentRevLimit;

    private float vehicleMaxSpeedMS;
    private float vehicleJointMaxSpeed;

    public float jointSpeedWeight = 0.5f;
    public float vehicleSpeedWeight = 0.5f;
    public float revLerp = 0.05f;

    void Start () 
	{
        source = GetComponent<AudioSource>();
        source.volume = 0;
        
        if (GamePreferences.preferences.isSoundOn)
        {
            source.Play();
        }


        if (GameStateManager.manager.gameState == GameStateManager.GameState.PLAY_STATE)
        {
            isPlayState = true;
        }

        vehicleBody = GetComponentInParent<Rigidbody2D>();

        joints = GetComponentsInParent<WheelJoint2D>();

        float radius = joints[0].connectedBody.GetComponent<CircleCollider2D>().radius;
        vehicleJointMaxSpeed = GetComponentInParent<VehicleMotionController>().maxSpeed;
        // Estimates top body speed from the joint max speed and the wheel diameter, divided by the
        // constant 115. Only the first joint's wheel radius is used.
        vehicleMaxSpeedMS = (vehicleJointMaxSpeed * (2 * radius)) / 115;
    }

    void FixedUpdate()
    {
        if (!isPlayState)
        {
            return;
        }

        float speed = Mathf.Abs(vehicleBody.velocity.magnitude);
        currentSpeedProgress = speed  / vehicleMaxSpeedMS;

        float jointSpeed = GetCurrentJointSpeed();
        currentJointProgress = jointSpeed / vehicleJointMaxSpeed;

        // 2x - x² eases out. A joint progress of 0.5 gives 0.75, which times jointSpeedWeight 0.5
        // is 0.375. A speed progress of 0.5 then subtracts 0.25*0.5 = 0.125, leaving 0.25.
        // Lerp(0,1,t) clamps each term to the range 0..1.
        float revStep = Mathf.Lerp(0, 1, -(currentJointProgress * currentJointProgress) + 2 * currentJointProgress) * jointSpeedWeight;
        float reduction = Mathf.Lerp(0, 1, currentSpeedProgress * currentSpeedProgress) * vehicleSpeedWeight;
        revStep -= reduction;
        revStep = Mathf.Clamp(revStep, 0, 1);

        // Exponential smoothing: with revLerp 0.05 and the rev at 0, a target of 0.25 moves it to
        // 0.0125 on this step.
        currentRevLimit = currentRevLimit + (revStep - currentRevLimit) * revLerp;

        source.volume = volumeRange.min + (volumeRange.Difference() * currentRevLimit);
        source.pitch = pitchRange.min + (pitchRange.Difference() * currentRevLimit);
	}// FixedUpdate()

    private float GetCurrentJointSpeed()
    {
        float jointSpeed = 0;
        foreach(WheelJoint2D joint in joints)
        {
            jointSpeed += joint.jointSpeed;
        }

        return Mathf.Abs(jointSpeed / joints.Length);
    }

    //on gas pressed
    public void GasPressed()
    {
        isPressed = true;
    }

    //on gas released
    public void GasReleased()
    {
        isPressed = false;
    }

    //on game finish reached
    public void GameFinished()
    {
        isPlayState = false;
        StartCoroutine(CalmDown());
    }

    private IEnumerator CalmDown()
    {
        float accum = 0;
        float duration = 1;
        float volumeStarted = source.volume;

        while(accum <= duration)
        {
            source.volume = volumeStarted*(1 - (accum / duration));
            accum += 0.016666668f;
            // Real-time waits keep the fade running even when timeScale is 0.
            yield return new WaitForSecondsRealtime(0.016666668f);
        }

        source.Stop();
    }

}// EngineSoundController.cs
