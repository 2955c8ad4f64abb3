using UnityEngine;

/// <summary>
/// The too slow warning. PanelSpeedHand calls Show or Hide on every physics step, so an animation
/// is played only when the state changes; after game over the warning stays hidden.
/// </summary>
public class NotificationController : MonoBehaviour
{
    private bool isShown;
    private bool isGameover;

    public void Show()
    {
        if (isShown || isGameover)
        {
            return;
        }

        isShown = true;
        GetComponent<Animator>().Play("Show");
    }

    public void Hide()
    {
        // Starts hidden, so the first Hide calls play nothing.
        if (!isShown)
        {
            return;
        }

        isShown = false;
        GetComponent<Animator>().Play("Hide");
    }

    public void SetGameover()
    {
        Hide();
        isGameover = true;
    }
}
