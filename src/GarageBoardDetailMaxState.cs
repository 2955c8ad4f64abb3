/*
 * Animates the overlay bar that marks a stat as maxed. It eases the overlay's right edge to a
 * target width over the shared animation duration while keeping, raising or lowering the canvas
 * group's alpha. Each call stops the previous animation first, so the newest request wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageBoardDetailMaxState : MonoBehaviour
{
    public RectTransform maxProgress;

    private CanvasGroup canvasGroup;
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void RemoveMaxProgress(float currentWidth, float desiredWidth)
    {
        StopAllCoroutines();

        // If the overlay is already invisible, no animation starts, but a running one is still
        // stopped and its alpha stays where it was.
        if (canvasGroup.alpha > 0)
        {
            StartCoroutine(AnimateProgressFill(currentWidth, desiredWidth, -1));
        }
    }

    public void SetMaxProgress(float currentWidth, float desiredWidth)
    {
        StopAllCoroutines();

        // A fully visible overlay only moves its edge; otherwise the alpha is raised to 1 from its
        // current value.
        if (canvasGroup.alpha == 1)
        {
            StartCoroutine(AnimateProgressFill(currentWidth, desiredWidth, 0));
        }
        else
        {
            StartCoroutine(AnimateProgressFill(currentWidth, desiredWidth, 1));
        }
    }

    IEnumerator AnimateProgressFill(float currentWidth, float desiredWidth, int alphaMode)
    {
        float elapsedTime = 0;
        // Only the x of offsetMax changes; y keeps its value.
        Vector2 tempOffsetMax = new Vector2(0, maxProgress.offsetMax.y);

        float initialAlpha = canvasGroup.alpha;

        while (elapsedTime < GarageBoardDetailState.ANIMATION_DURATION)
        {
            elapsedTime += Time.deltaTime;
            var t = Mathf.Clamp01(elapsedTime / GarageBoardDetailState.ANIMATION_DURATION);
            // Smootherstep, 6t^5 - 15t^4 + 10t^3, starts and ends with zero slope; e.g. t 0.25
            // gives about 0.10 and t 0.5 gives 0.5.
            var smootherStep = t * t * t * (t * (6f * t - 15f) + 10f);
            var progress = smootherStep;

            tempOffsetMax.x = currentWidth + (desiredWidth - currentWidth) * progress;
            maxProgress.offsetMax = tempOffsetMax;

            //alpha
            switch (alphaMode)
            {
                case 0:
                    {
                        break;
                    }
                case 1:
                    {
                        canvasGroup.alpha = initialAlpha + progress * (1 - initialAlpha);
                        break;
                    }
                case -1:
                    {
                        // Scales from the starting alpha down to 0; e.g. a start of 0.6 at
                        // progress 0.5 gives 0.3.
                        canvasGroup.alpha = (1 - progress) * initialAlpha;
                        break;
                    }
            }
            yield return null;
        }
    }
}
