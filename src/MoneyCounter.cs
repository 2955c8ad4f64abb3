using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts and shows the coins earned from obstacle rewards in this run; registers itself
/// statically so obstacle rewards can report to it, the way BoxTask does.
/// </summary>
public class MoneyCounter : MonoBehaviour
{
    /// <summary>
    /// Shows the coins earned; when left empty, the first Text among this object's children is
    /// used.
    /// </summary>
    public Text amountText;

    private int totalCoinsEarned;

    private void Awake()
    {
        ObstacleReward.moneyCounter = this;

        if (amountText == null)
        {
            amountText = GetComponentInChildren<Text>();
        }

        SetText();
    }

    public void AddCoins(int coins)
    {
        totalCoinsEarned += coins;
        SetText();
    }

    /// <summary>
    /// Only counted here; FinishedState banks it with the rest of the run's coins.
    /// </summary>
    public int GetTotalCoinsEarned()
    {
        return totalCoinsEarned;
    }

    private void SetText()
    {
        if (amountText != null)
        {
            // Thousands are separated by spaces, e.g. 1234 shows as "1 234".
            amountText.text = totalCoinsEarned.ToString("#,##0").Replace(",", " ");
        }
    }
}
