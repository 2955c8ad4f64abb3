/*
 * Models engine build-up as a timer that rises while accelerating and falls faster while not. It
 * then maps the timer's fraction of accelerationTime through the chosen curve to a value between 0
 * and maxRpm. Callers switch with Acclerate and Decelerate and query GetCurrentRpmPercentage.
 */
using UnityEngine;

public class VehicleEngine : MonoBehaviour
{
	public enum AccelerationMode
	{
		NONE, 
		LINEAR, 
		INVERSE_QUADRATIC,
		QUADRATIC
	};

	public AccelerationMode accelerationMode; 
	public float accelerationTime;

	private bool isAccelerating = false;
	private float decelerationMultiplier = 1.3f;
	public float currentTorque;
	public float currentSpeed;
	public float elapsedTime = 0f;
	private float timeElapsed = 0;

	private Rigidbody2D body;

	// =======================================================================================================
	// Unity methods

	// Use this for initialization
	void Start () {
		this.body = this.GetComponent<Rigidbody2D> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Rounds speed to one decimal: 12.34 becomes 123, then 12.3.
		this.currentSpeed = Mathf.RoundToInt (this.body.velocity.magnitude * 10f) / 10f;
		this.elapsedTime += Time.deltaTime;
	}

	void FixedUpdate ()
	{
		if (this.isAccelerating) {
			if (this.timeElapsed < this.accelerationTime) {
				// Inside FixedUpdate Time.deltaTime is the fixed step, so the timer follows
				// physics time.
				this.timeElapsed += Time.deltaTime;
			} else {
				this.timeElapsed = this.accelerationTime;
			}
		} else {
			if (this.timeElapsed > 0) {
				// Falls at accelerationTime × 1.3 per second, e.g. 2.6 s of build-up per second
				// when accelerationTime is 2; it can dip below 0 for one step before being set to
				// 0.
				this.timeElapsed -= Time.deltaTime * (this.accelerationTime * this.decelerationMultiplier);
			} else {
				this.timeElapsed = 0;
			}
		}
	}

	// =======================================================================================================
	// Public methods

	public void Acclerate ()
	{
		this.isAccelerating = true;
	}

	public void Decelerate ()
	{
		this.isAccelerating = false;
	}

	public float GetCurrentRpmPercentage (float maxRpm)
	{
		float percent = 0;
		float percentageSquared = 0;

		switch (this.accelerationMode) {
		case AccelerationMode.NONE:
			// NONE skips the timer and always gives full maxRpm.
			percent = 1;
			break;
		case AccelerationMode.LINEAR:
			percent = this.timeElapsed / this.accelerationTime;
			break;
		case AccelerationMode.QUADRATIC:
				percentageSquared = this.timeElapsed / this.accelerationTime;
			percent = percentageSquared * percentageSquared;
			break;
		case AccelerationMode.INVERSE_QUADRATIC:
			percentageSquared = this.timeElapsed / this.accelerationTime;
			// At half of accelerationTime LINEAR gives 0.5, QUADRATIC 0.25 and INVERSE_QUADRATIC
			// 0.75.
			percent = -(percentageSquared * percentageSquared) + (2 * percentageSquared);
			break;
		}

		// Mathf.Lerp clamps percent to 0..1, so a slightly negative timer gives 0.
		this.currentTorque = Mathf.Lerp (0, maxRpm, percent);
		return Mathf.Lerp (0, maxRpm, percent);
	}
}
