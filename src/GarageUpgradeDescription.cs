/*
 * Fills an upgrade card's level indicators and price text; e.g. 12500 is shown as 12 500.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GarageUpgradeDescription : MonoBehaviour
{
    public GarageUpgradeProgress progress;
    public Text priceText;

    public void Initialize(int upgradeLevel, int totalUpgrades, int nextUpgradeCost)
    {
        progress.Initialize(upgradeLevel, totalUpgrades);
        priceText.text = nextUpgradeCost.ToString("#,##0").Replace(",", " ");
    }
}
