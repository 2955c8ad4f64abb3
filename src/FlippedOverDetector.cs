using UnityEngine;

/// <summary>
/// Reports a flip once the vehicle has stayed upside down and nearly still while touching a
/// touchable layer for 1.5 s of continuous contact.
/// </summary>
public class FlippedOverDetector : MonoBehaviour
{
	public LayerMask touchableLayers;

	float triggerDelay = 1.5f;
	float velocityThreshold = 1f;

	float accum = 0f;
	bool isFlippedOver = false;
	bool isTouchingAlready;

	Rigidbody2D vehicleBody;

	void Start ()
	{
		vehicleBody = GetComponentInParent<Rigidbody2D> ();
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		// A fresh contact restarts the timer, unless the detector is still touching, so
		// overlapping colliders do not reset it.
		if (IsTouchableLayer(collider.gameObject.layer) && !isTouchingAlready) 
		{
			accum = 0f;
		}
	}

	void OnTriggerStay2D(Collider2D collider)
	{		
		if (IsTouchableLayer (collider.gameObject.layer) && IsStationaryAndFlipped ()) 
		{
			isTouchingAlready = true;

			if (!isFlippedOver) 
			{
				accum += Time.deltaTime;

				if (accum >= triggerDelay) 
				{	
					// Latched so the pop-up fires only once per detector lifetime.
					isFlippedOver = true;
					VehicleIsFlippedOver ();
				}
			}
		}
		else if (IsTouchableLayer (collider.gameObject.layer)) 
		{
			// Righted or moving while still touching: the next flip needs its own 1.5 s.
			accum = 0f;
		}

	}

	void OnTriggerExit2D(Collider2D collider)
	{
		if (IsTouchableLayer (collider.gameObject.layer)) 
		{	
			isTouchingAlready = false;
		}
	}
		
	void VehicleIsFlippedOver()
	{
		PopUpManager.instance.OnFlippedOver ();
	}

	bool IsTouchableLayer(int layer)
	{
		// True when the layer's bit is already in the mask, meaning OR-ing it changes nothing.
		return touchableLayers == 
			(touchableLayers | (1 << layer));
	}

	bool IsStationaryAndFlipped()
	{
		// Rigidbody2D rotation is in degrees and unwrapped, so it is wrapped to ±180 first; past ±90
		// counts as upside down.
		return (vehicleBody.velocity.magnitude < velocityThreshold) &&
			Mathf.Abs (Mathf.DeltaAngle (0f, vehicleBody.rotation)) > 90f;
	}

}
