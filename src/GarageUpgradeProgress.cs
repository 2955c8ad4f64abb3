/*
 * Shows upgrade progress as a row of indicators: the first upgradeNumber indicators get the
 * enabled sprite and the rest get the disabled one.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageUpgradeProgress : MonoBehaviour
{
    public Sprite enabledIndicator;
    public Sprite disabledIndicator;

    public Image[] indicators;

    public void Initialize(int upgradeNumber, int totalUpgrades)
    {
        for (int i = 0; i < indicators.Length; i++)
        {
            if (upgradeNumber == 0)
            {
                indicators[i].sprite = disabledIndicator;
            }
            else if (i < upgradeNumber)
            {
                indicators[i].sprite = enabledIndicator;
            }
            else
            {
                indicators[i].sprite = disabledIndicator;
            }
        }
    }
}
