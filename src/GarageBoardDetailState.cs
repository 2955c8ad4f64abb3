/*
 * Animates one stat row's bars: the potential bar fills to the maximum value and the progress bar
 * to the current value. The max overlay gets the same target, so it fades in when the two values
 * are equal and out otherwise. Values are on a 0 to 10 scale of the background bar's width.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageBoardDetailState : MonoBehaviour
{
    /// <summary>
    /// Shared with GarageBoardDetailMaxState, so both bar animations take the same time.
    /// </summary>
    public static float ANIMATION_DURATION = 1f;

    public GarageBoardDetailMaxState maxState;
    public RectTransform backgroundIndicator;
    public RectTransform potentialIndecator;
    public RectTransform progressIndicator;

    public void Initialize(float currentStatProgress, float maxStatProgress)
    {
        float fullBarWidth = backgroundIndicator.rect.width;

        // Stops earlier fills so two coroutines never write the same bar.
        StopAllCoroutines();

        if (currentStatProgress == maxStatProgress)
        {
            // E.g. a background 200 wide with a current value of 4 gives a target width of 80.
            StartCoroutine(AnimateProgressFill(progressIndicator, fullBarWidth * (currentStatProgress / 10), true));
            StartCoroutine(AnimateProgressFill(potentialIndecator, fullBarWidth * (maxStatProgress / 10), false));
            // StartCoroutine runs the fill up to its first yield, so the width read here already
            // includes one frame of movement.
            maxState.SetMaxProgress(progressIndicator.offsetMax.x, fullBarWidth * (currentStatProgress / 10));
        }
        else
        {
            StartCoroutine(AnimateProgressFill(potentialIndecator, fullBarWidth * (maxStatProgress / 10), false));
            StartCoroutine(AnimateProgressFill(progressIndicator, fullBarWidth * (currentStatProgress / 10), false));
            maxState.RemoveMaxProgress(progressIndicator.offsetMax.x, fullBarWidth * (currentStatProgress / 10));
        }
    }

    IEnumerator AnimateProgressFill(RectTransform rect, float desiredWidth, bool isMaxState)
    {
        float elapsedTime = 0;
        float currentWidth = rect.offsetMax.x;
        Vector2 tempOffsetMax = new Vector2(0, rect.offsetMax.y);

        while (elapsedTime < ANIMATION_DURATION)
        {
            elapsedTime += Time.deltaTime;
            var t = Mathf.Clamp01(elapsedTime / ANIMATION_DURATION);
            var smootherStep = t * t * t * (t * (6f * t - 15f) + 10f);
            var progress = smootherStep;

            // t is clamped, so the final frame ends exactly on the target width.
            tempOffsetMax.x = currentWidth + (desiredWidth - currentWidth) * progress;
            rect.offsetMax = tempOffsetMax;
            yield return null;
        }
    }
}
