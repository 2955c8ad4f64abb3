/*
 * After StartRemovalCountdown, waits destroyDelay seconds while fading the sprite over the last
 * fadeDuration, then removes itself from the callback's queue and is destroyed. RemoveImmediately
 * cancels that countdown and fades out over 0.1 s without calling RemoveFromQueue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IndestructableObstaclePart : Indestructible 
{
	/// <summary>
	/// This delay is static, so one value is shared by every part.
	/// </summary>
	public static float destroyDelay = 5.0f;

	DestructibleBase callback;
	SpriteRenderer sr;

	float fadeDuration = 1.0f;
	float immediateDuration = 0.1f;
	Color fadeColor = Color.white;

	void Start()
	{
		sr = GetComponent<SpriteRenderer> ();
	}

	public void StartRemovalCountdown(DestructibleBase callback)
	{
		this.callback = callback;
		StartCoroutine (RemoveDelayed ());
	}

	IEnumerator RemoveDelayed()
	{
		float accum = 0f;
		while (accum < destroyDelay) 
		{
			if (accum > destroyDelay - fadeDuration) 
			{
				// For example, with a delay of 5 and a fade of 1, alpha is 0.5 at 4.5 s.
				fadeColor.a = (destroyDelay - accum) / fadeDuration;
				sr.color = fadeColor;
			}

			accum += Time.deltaTime;

			yield return null;
		}

		callback.RemoveFromQueue ();
		Destroy (gameObject);	
	}

	public void RemoveImmediately()
	{
		StopAllCoroutines ();

		StartCoroutine (ImmediateDestruction ());
	}

	IEnumerator ImmediateDestruction()
	{
		float accum = 0f;
		while (accum < immediateDuration) 
		{
			fadeColor.a = 1f - (accum / immediateDuration);

			if (sr == null) 
			{
				// A missing renderer ends the fade early, but the object is still destroyed.
				break;
			}
			sr.color = fadeColor;

			accum += Time.deltaTime;

			yield return null;
		}

		Destroy (gameObject);	
	}

}
