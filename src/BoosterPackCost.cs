/*
 * Writes a booster pack's price into its text label as a plain integer.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterPackCost : MonoBehaviour
{
    public Text costText;

    public void SetPackCost(int cost)
    {
        costText.text = cost.ToString();
    }
}
