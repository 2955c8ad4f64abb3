/*
 * Holds one currency balance, coins or gems according to currencyType, loads it from and saves it
 * to preferences, and shows it in a text label. Every change plays a count animation on the label.
 * Purchases and credits update and save the balance at once, while the Counter coroutine only
 * animates the displayed number, starting from the balance before the change. The otherCurrency
 * link lets a gem controller credit coins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageCurrencyController : MonoBehaviour
{
    public GarageCurrencyController otherCurrency;

    public enum CurrencyType
    {
        COINS, GEMS
    }

    public CurrencyType currencyType;

    public Text amountText;

    public float countDuration;

    /// <summary>
    /// The true balance; the label can lag behind it while a count animation runs.
    /// </summary>
    private int amount;

    private AudioSource soundEffect;

    private void Start()
    {
        soundEffect = GetComponent<AudioSource>();
        GetCurrencyAmountFromPreferences();
        SetAmount(amount);
    }

    private void GetCurrencyAmountFromPreferences()
    {
        if (currencyType == CurrencyType.COINS)
        {
            amount = GamePreferences.preferences.GetCoinsEarned();
        }
        else
        {
            amount = GamePreferences.preferences.GetGemsEarned();
        }
    }

    private void SaveCurrencyAmountToPreferences()
    {
        if (currencyType == CurrencyType.COINS)
        {
            GamePreferences.preferences.SaveCoins(amount);
        }
        else
        {
            GamePreferences.preferences.SaveGems(amount);
        }
    }

    public int GetAmount()
    {
        return amount;
    }

    public void PurchaseCurrency(int value)
    {
        // The counter starts from the old balance, so it must be started before amount changes.
        StartCoroutine(Counter(value, amount));
        amount += value;
        SaveCurrencyAmountToPreferences();
    }

    public bool MakeAPurchase(int value)
    {
        // When the balance is short, nothing changes and false is returned; a zero cost succeeds
        // whenever the balance is not negative.
        if (amount >= value)
        {
            StartCoroutine(Counter(-value, amount));
            amount -= value;
            SaveCurrencyAmountToPreferences();

            return true;
        }
        else
        {
            return false;
        }
    }

    private IEnumerator Counter(int sumToDisplace, int initialAmount)
    {
        int tempAmount = 0;

        float timeAccum = 0;

        if (GamePreferences.preferences.isSoundOn)
        {
            soundEffect.Play();
        }

        while (timeAccum < countDuration)
        {
            // Steps a fixed 1/60 per frame, so the count lasts about countDuration × 60 frames
            // whatever the frame rate; e.g. 0.5 gives about 30 frames.
            timeAccum += 1 / 60f;
            tempAmount = initialAmount + Mathf.RoundToInt(sumToDisplace * (timeAccum / countDuration));
            SetAmount(tempAmount);
            yield return null;
        }

        if (GamePreferences.preferences.isSoundOn)
        {
            soundEffect.Stop();
        }

        // The last loop step can overshoot or round off, so the exact final value is set
        // afterwards.
        tempAmount = initialAmount + sumToDisplace;
        SetAmount(tempAmount);
    }

    private void SetAmount(int amount)
    {
        if (amount < 0)
        {
            amount = 0;
        }
        // Negative values display as 0; e.g. 1234567 shows as 1 234 567 when the group separator
        // is a comma.
        amountText.text = amount.ToString("#,##0").Replace(",", " ");
    }

    public void BuyCoinsWithGems(int gemCost, int coinsAmount)
    {
        print("Buy coins with gems: " + gemCost);
        // Adds coinsAmount to the linked controller, which animates the change and saves it.
        otherCurrency.PurchaseCurrency(coinsAmount);
    }
}
