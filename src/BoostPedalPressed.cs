/*
 * Drives a boost indicator. SetBoostRemaining maps a 0–1 remainder onto the image fill between
 * emptyAmount and fullAmount. Reveal and Hide run a coroutine that scales the object and its
 * CanvasGroup alpha up or down over animationDuration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoostPedalPressed : MonoBehaviour {

    public float fullAmount;
    public float emptyAmount;
    public float animationDuration;

    public Image indicator;

    public void SetBoostRemaining(float remainder)
    {
        // The mapping is linear: with emptyAmount 0.1, fullAmount 0.9 and remainder 0.5, the fill
        // is 0.1 + 0.8*0.5 = 0.5.
        indicator.fillAmount = emptyAmount + ((fullAmount - emptyAmount)*remainder);
    }

    public void Reveal()
    {
        StartCoroutine(Animation(true));
    }

    public void Hide()
    {
        // Stops a running reveal so that the two animations don't both write scale and alpha in
        // the same frames.
        StopAllCoroutines();
        StartCoroutine(Animation(false));
    }

    private IEnumerator Animation(bool isShow)
    {
        float elapsed = 0;
        while (elapsed < animationDuration)
        {
            float p = 0;
            if (isShow)
            {
                p = elapsed / animationDuration;
            }// from 0 rate 0 to (animationDuration) rate 1
            else
            {
                p = 1-(elapsed / animationDuration);
            }// from 1 rate 1 to 0 rate 0

            transform.localScale = new Vector3(p, p, p);
            GetComponent<CanvasGroup>().alpha = p;

            elapsed += Time.deltaTime;
            yield return null;
        }

        if (isShow)
        {
            // The show animation settles at a scale of 1.05 rather than the 1 that the loop
            // approaches.
            transform.localScale = new Vector3(1.05f,1.05f,1.05f);
            GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            transform.localScale = new Vector3(0, 0, 0);
            GetComponent<CanvasGroup>().alpha = 0;
        }
    }
}
