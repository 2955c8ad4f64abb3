/*
 * One upgrade slot in the garage. It shows a normal card with progress and the next price, a
 * pressed overlay while touched, or a max card once the top level is reached. A click opens the
 * upgrade dialogue with this slot and its price, and a completed purchase goes to the manager with
 * the slot's index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageUpgrade : MonoBehaviour
{
    public GameObject upgradeNormal;
    public GameObject upgradePressed;
    public GameObject upgradeMax;

    public UpgradeDialogue upgradeDialogue;

    private GarageUpgradeManager manager;
    private int upgradeIndex;
    private int nextUpgradeCost;

    /// <summary>
    /// upgradeIndex is the 0 to 4 slot code that GarageUpgradeManager.UpgradePurchased switches on.
    /// </summary>
    public void Initialize(GarageUpgradeManager manager, int upgradeIndex, int upgradeLevel, int maxUpgradeLevel, int nextUpgradeCost)
    {
        this.manager = manager;
        this.upgradeIndex = upgradeIndex;

        // All three states are hidden first, so re-initializing never leaves a stale one showing.
        upgradeNormal.SetActive(false);
        upgradePressed.SetActive(false);
        upgradeMax.SetActive(false);

        this.nextUpgradeCost = nextUpgradeCost;

        if (upgradeLevel == maxUpgradeLevel)
        {
            upgradeMax.SetActive(true);
            upgradeNormal.SetActive(false);
        }
        else
        {
            upgradeNormal.SetActive(true);
            upgradeNormal.GetComponent<GarageUpgradeDescription>().Initialize(upgradeLevel, maxUpgradeLevel, nextUpgradeCost);
            // The pressed overlay gets the same description, so it matches the normal card while
            // held.
            upgradePressed.GetComponent<GarageUpgradeDescription>().Initialize(upgradeLevel, maxUpgradeLevel, nextUpgradeCost);
        }
    }

    /// <summary>
    /// Fades the max card over 0.25 s. Showing fades it in from 0 and then hides the normal card.
    /// Hiding shows the normal card first and deactivates the max card once it has faded out.
    /// </summary>
    IEnumerator ToggleMaxUpgrade(bool isShow)
    {
        float animationDuration = 0.25f;
        float accum = 0;

        var image = upgradeMax.GetComponent<CanvasGroup>();
        if (isShow)
        {
            image.gameObject.SetActive(true);
            image.alpha = 0;
        }
        else
        {
            upgradeNormal.SetActive(true);
        }

        // The loop can end before accum lands exactly on the duration, so the final alpha or
        // deactivation is applied after it.
        while (accum <= animationDuration)
        {
            if (isShow)
            {
                image.alpha = Mathf.Clamp(accum / animationDuration, 0, 1);
            }
            else
            {
                image.alpha = Mathf.Clamp(1 - (accum / animationDuration), 0, 1);
            }
            accum += Time.deltaTime;
            yield return null;
        }

        if (isShow)
        {
            upgradeNormal.SetActive(false);
            image.alpha = 1;
        }
        else
        {
            image.gameObject.SetActive(false);
        }
    }

    public void OnPointerDown()
    {
        upgradePressed.SetActive(true);
    }

    public void OnPointerUp()
    {
        upgradePressed.SetActive(false);
    }

    public void OnPointerClick()
    {
        upgradeDialogue.OnShowPressed(this, upgradeIndex, nextUpgradeCost);
    }

    public void OnUpgradePurchasePerformed()
    {
        manager.UpgradePurchased(upgradeIndex);
    }
}
