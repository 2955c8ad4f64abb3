/*
 * Runs one dirt particle. Initialize sets its velocity, a random spin and its scale, and picks a
 * random grey shade. A coroutine then changes the sprite's alpha over the particle's life and
 * destroys the object. ExcessParticleRemoval cuts this short with a 0.15 s fade before destroying
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirtParticle : MonoBehaviour {

    public float minTorque;
    public float maxTorque;

    public float minLightness;
    private float lightness;

    private float fadeOutDuration = 0.15f;

	public void Initialize(float life, Vector2 velocity, Vector3 scale)
    {
        GetComponent<Rigidbody2D>().velocity = velocity;
        GetComponent<Rigidbody2D>().AddTorque(Random.Range(minTorque, maxTorque));
        transform.localScale = scale;

        lightness = Random.Range(minLightness, 1);

        StartCoroutine(UpdateParticleLife(life));
    }

    private IEnumerator UpdateParticleLife(float life)
    {
        float elapsedDuration = 0;
        while(elapsedDuration <= life)
        {
            elapsedDuration += Time.deltaTime;
            // parabola equation with three points
            float x = elapsedDuration / life;
            // Alpha curve over normalized life x: 0.5 at x=0, about 1.02 near x=0.42, and 0 at x=1
            // (-3 + 2.5 + 0.5).
            float alpha = -3*x*x + 2.5f*x + 0.5f;

            GetComponent<SpriteRenderer>().color = new Color(lightness, lightness, lightness, alpha);

            yield return null;
        }

        Destroy(gameObject);
    }
    
    //on particle excess removal
    public void ExcessParticleRemoval()
    {
        // Stops the life coroutine so that only the fade-out sets the colour and destroys the
        // object.
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        float elapsedDuration = 0;
        while (elapsedDuration <= fadeOutDuration)
        {
            elapsedDuration += Time.deltaTime;
            float alpha = 1 - (elapsedDuration / fadeOutDuration);

            GetComponent<SpriteRenderer>().color = new Color(lightness, lightness, lightness, alpha);

            yield return null;
        }

        Destroy(gameObject);
    }
}
