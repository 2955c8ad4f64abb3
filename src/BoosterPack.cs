/*
 * A buyable booster card with normal, pressed, activated and skipped visuals. A click tries to
 * spend the cost through the gem controller. On success the card shows its activated state and
 * tells the manager; otherwise the missing-gems dialogue opens, and its purchase callback
 * activates the card and tells the manager after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoosterPack : MonoBehaviour, MissingCoinsDialogue.IMissingCoinPurchaseCallback
{
    public GameObject normalState;
    public GameObject pressedState;
    public GameObject activatedState;
    public GameObject skippedState;

    public GarageCurrencyController gemController;
    public MissingCoinsDialogue missingGemsDialogue;

    public int cost;

    public int packId;
    private BoosterManager boosterManager;

    private void Start()
    {
        normalState.GetComponent<BoosterPackCost>().SetPackCost(cost);
        pressedState.GetComponent<BoosterPackCost>().SetPackCost(cost);
    }

    /// <summary>
    /// Overwrites the inspector packId with the id that the manager's switch uses.
    /// </summary>
    public void Initialize(BoosterManager boosterManager, int packId)
    {
        this.boosterManager = boosterManager;
        this.packId = packId;
    }

    public void OnPackPointerDown()
    {
        pressedState.SetActive(true);
    }

    public void OnPackPointerUp()
    {
        pressedState.SetActive(false);
    }

    public void OnPackPointerClick()
    {
        UISoundEffectController.instance.PlayButtonClick();

        if (gemController.MakeAPurchase(cost))
        {
            normalState.SetActive(false);
            activatedState.SetActive(true);
            boosterManager.OnPackPressed(packId);
        }
        else
        {
            // This branch is reached only when the balance is below cost, so the value passed is
            // cost minus balance; e.g. 30 gems against a cost of 50 gives 20.
            missingGemsDialogue.OnShowGemsMissing(this, Mathf.Abs(gemController.GetAmount() - cost), cost);
        }
    }

    public void OnOtherPackActivated()
    {
        normalState.SetActive(false);
        skippedState.SetActive(true);
    }

    public void OnMissingCoinsPurchased()
    {
        normalState.SetActive(false);
        activatedState.SetActive(true);

        StartCoroutine(NotifyDelayed());
    }

    IEnumerator NotifyDelayed()
    {
        // The delay lets the activated visual appear before the manager marks the other packs and
        // starts the dialogue.
        yield return new WaitForSeconds(0.35f);
        boosterManager.OnPackPressed(packId);
    }
}
