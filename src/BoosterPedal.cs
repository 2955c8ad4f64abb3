/*
 * Shows the boost pedal. Pressed and Released swap its fill sprite and text colour. UpdateBoost
 * pushes the tank remainder into the fill, the percentage text, the linked hand and the pressed
 * handler, and picks an icon by the number of tanks left. Once no tanks remain, or boosters are
 * reported as not purchased, the pedal is marked hidden and later updates are ignored. The
 * Animation coroutine scales and fades it in or out through a CanvasGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A booster pedal that can be pressed.
/// </summary>
public class BoosterPedal : MonoBehaviour {

    public Image icon;
    public Image iconFill;
    public Sprite iconFillReleased;
    public Sprite iconFillPressed;
    public Sprite booster1, booster2, booster3;

    public Text remainderText;
    public Color releasedColor, pressedColor;
    public GameplayPanelHand boostHand;

    public BoostPedalPressed pressed;

    /// <summary>
    /// While this is true, UpdateBoost changes nothing on the pedal.
    /// </summary>
    private bool isHidden;
    public float animationDuration = 0.15f;

    /// <summary>
    /// Raised when the button is pressed
    /// </summary>
    public void Pressed()
    {
        iconFill.sprite = iconFillPressed;
        remainderText.color = pressedColor;
    }

    /// <summary>
    /// Raised when the button is released
    /// </summary>
    public void Released()
    {
        iconFill.sprite = iconFillReleased;
        remainderText.color = releasedColor;
    }
    
    /// <summary>
    /// Updates the boost remainder.
    /// </summary>
    /// <param name="remainder">Remainder.</param>
    /// <param name="boostersLeft">Boooster tanks left.</param>
    public void UpdateBoost(float remainder, int boostersLeft)
    {
        if (!isHidden)
        {
            SetIconAndTextRemainder(remainder);
            SetBoosterIcon(boostersLeft);
            pressed.SetBoostRemaining(remainder);

            // Reaching zero tanks starts the fade-out; isHidden then keeps later calls from
            // starting it again.
            if (boostersLeft == 0)
            {
                StartCoroutine(Animation(false));
                isHidden = true;
            }
        }
        
    }

    /// <summary>
    /// Sets the icon and text remainder.
    /// </summary>
    /// <param name="remainder">Remainder.</param>
    private void SetIconAndTextRemainder(float remainder)
    {
        // Clamping keeps the fill and text in range: 0.456 shows "46%", and 1.3 shows "100%".
        remainder = Mathf.Clamp(remainder, 0, 1);
        boostHand.UpdateAmount(remainder);
        remainderText.text = Mathf.RoundToInt(remainder * 100) + "%";
        iconFill.fillAmount = remainder;
    }

    /// <summary>
    /// Sets the booster icon.
    /// </summary>
    /// <param name="boostersLeft">Booster tanks left.</param>
    private void SetBoosterIcon(int boostersLeft)
    {
        // Counts other than 1, 2 or 3 leave the current icon in place.
        switch (boostersLeft)
        {
            case 1: icon.sprite = booster1; break;
            case 2: icon.sprite = booster2; break;
            case 3: icon.sprite = booster3; break;
        }
    }

    private IEnumerator Animation(bool isShow)
    {
        float elapsed = 0;
        while (elapsed < animationDuration)
        {
            float p = 0;
            if (isShow)
            {
                // Showing ramps p from 0 toward 1 and hiding ramps it from 1 toward 0; p sets both
                // the uniform scale and the alpha.
                p = elapsed/animationDuration;
            }
            else
            {
                p = 1-(elapsed/animationDuration);
            }
            transform.localScale = new Vector3(p,p,p);

            GetComponent<CanvasGroup>().alpha = p;

            elapsed += Time.deltaTime;
            yield return null;
        }
        // The loop stops before p reaches its end value, so the final scale and alpha are set
        // exactly here.
        if (isShow)
        {
            transform.localScale = new Vector3(1, 1, 1);
            GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            transform.localScale = new Vector3(0, 0, 0);
            GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    public void BoostersPurcahsed(bool isPurchased)
    {
        if (isPurchased)
        {
            StartCoroutine(Animation(true));
        }
        else
        {
            // Not purchased only marks the pedal hidden, with no animation, so UpdateBoost leaves
            // it alone.
            isHidden = true;
        }
    }
}
