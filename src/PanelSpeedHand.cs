using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A speed panel hand that changes its fill amount according to the speed
/// </summary>
public class PanelSpeedHand : GameplayPanelHand {

    /// <summary>
    /// Speeds at or above this fill the gauge completely.
    /// </summary>
    public static float MAX_SPEED = 50f;

    /// <summary>
    /// Fraction of the remaining gap closed each physics step; 0.05 covers about 64% of a jump in
    /// 20 steps.
    /// </summary>
    public float progressDamping = 0.05f;

    /// <summary>
    /// The vehicle's rigit body
    /// </summary>
    private Rigidbody2D body;

    public float minSpeedDuration;
    public float minSpeedDelay;
    public float minSpeedLimit;

    /// <summary>
    /// Seconds spent below minSpeedLimit in a row; reset as soon as the vehicle is fast enough.
    /// </summary>
    private float accum;

    public NotificationController tooSlow;

    private float currentProgress;

    private bool hasVehicleMoved;
    private bool isGameover;

    private void Start()
    {
        //Query the vehicle's rigit body.
        body = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        //Normalize the clamped speed and ease the progress towards it.
        float targetValue = Mathf.Clamp(Mathf.Abs(body.velocity.magnitude), 0, MAX_SPEED) / MAX_SPEED;

        currentProgress = currentProgress + (targetValue - currentProgress) * progressDamping;

        UpdateAmount(currentProgress);

        // The slow check waits for the first movement so a vehicle at rest on the start line does
        // not trigger it.
        if (hasVehicleMoved && !isGameover)
        {
            UpdateDetector();
        }
    }

    /// <summary>
    /// Updates the too slow detector
    /// </summary>
    private void UpdateDetector()
    {
        if (body.velocity.magnitude < minSpeedLimit)
        {
            // Inside FixedUpdate Time.deltaTime gives the fixed step, so this adds physics time.
            accum += Time.deltaTime;

            // Fires on every step once the duration is reached, not once; the receiver gets
            // repeated calls until speed recovers.
            if (accum >= minSpeedDuration)
            {
                NotifyTooSlow();
            }

            // The warning appears after minSpeedDelay, independent of minSpeedDuration.
            if (accum > minSpeedDelay)
            {
                tooSlow.Show();
            }
        }
        else
        {
            accum = 0f;
            tooSlow.Hide();
        }
    }

    /// <summary>
    /// Notifies the pop ups manager that the vehicle is too slow
    /// </summary>
    private void NotifyTooSlow()
    {
        PopUpManager.instance.OnTooSlow();
    }

    public void VehicleHasMoved()
    {
        hasVehicleMoved = true;
    }

    public void SetGameover()
    {
        isGameover = true;
        tooSlow.Hide();
        tooSlow.SetGameover();
    }
}
