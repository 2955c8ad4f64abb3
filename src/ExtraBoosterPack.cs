/*
 * One buyable booster pack in a UI list, switching between normal, pressed, activated and skipped
 * visuals. Initialize chooses normal or skipped from VehicleBooster.boostersCount: for a count n
 * from 1 to 3, only packs with id up to 4 - n stay buyable, and a count of 0 leaves every pack
 * buyable. A click spends cost through the currency controller and reports the pack to
 * ExtraBoosterManager. When funds fall short, it opens the missing-gems dialog, whose purchase
 * callback activates the pack and reports it after 0.35 s.
 */
using System.Collections;
using UnityEngine;

public class ExtraBoosterPack : MonoBehaviour, MissingCoinsDialogue.IMissingCoinPurchaseCallback {

    public GameObject normalState;
    public GameObject pressedState;
    public GameObject activatedState;

    public GameObject skippedState;

    public GarageCurrencyController gemController;
    public MissingCoinsDialogue missingGemsDialogue;
    
    public int cost;
    public int packId;

    private ExtraBoosterManager boosterManager;

    void Start () 
	{
        normalState.GetComponent<BoosterPackCost>().SetPackCost(cost);
        pressedState.GetComponent<BoosterPackCost>().SetPackCost(cost);
    }

    public void Initialize(ExtraBoosterManager boosterManager, int packId)
    {
        this.boosterManager = boosterManager;
        this.packId = packId;

        normalState.SetActive(false);
        skippedState.SetActive(false);

        // Counts outside 0 to 3 show neither the normal nor the skipped state.
        switch (VehicleBooster.boostersCount)
        {
            case 0:
                normalState.SetActive(true);
                break;
            case 1:
                if(packId <= 3) normalState.SetActive(true);
                else skippedState.SetActive(true);
                break;
            case 2:
                if (packId <= 2) normalState.SetActive(true);
                else skippedState.SetActive(true);
                break;
            case 3:
                if (packId <= 1) normalState.SetActive(true);
                else skippedState.SetActive(true);
                break;
        }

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
            // Passes the shortfall to the dialog: holding 30 against a cost of 50 gives 20.
            missingGemsDialogue.OnShowGemsMissing(this, Mathf.Abs(gemController.GetAmount() - cost), cost);
        }
    }//OnPackPointerClick()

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

    private IEnumerator NotifyDelayed()
    {
        // Uses a real-time wait, so the delay passes even when timeScale is 0.
        yield return new WaitForSecondsRealtime(0.35f);
        boosterManager.OnPackPressed(packId);
    }
}
