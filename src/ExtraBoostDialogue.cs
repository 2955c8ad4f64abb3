/*
 * Dialog that plays "Fly Down" when shown. Closing it, skipping, or buying a booster all play "Fly
 * Up", deactivate the object after the clip, reset timeScale to 1 and restart the level.
 */
using System.Collections;
using UnityEngine;

public class ExtraBoostDialogue : MonoBehaviour {

    private bool isHiding;

    //on show
    public void OnShowPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Fly Down");
    }

    //on close
    public void OnHidePressed()
    {
        if (isHiding)
        {
            return;
        }
        
        UISoundEffectController.instance.PlayButtonClick();
        StartCoroutine(DisableDelay());
    }

    private IEnumerator DisableDelay()
    {
        isHiding = true;
        GetComponent<Animator>().Play("Fly Up");

        yield return null;
        // The wait uses real time so the clip length elapses even when timeScale is not 1. The
        // null yield before it lets "Fly Up" become the current clip first.
        yield return new WaitForSecondsRealtime(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
        gameObject.SetActive(false);

        Time.timeScale = 1;
        isHiding = false;

        GameStateManager.manager.RestartLevel();
    }

    //on skipped
    public void OnSkipPressed()
    {
        OnHidePressed();
    }

    //on buster purchased
    public void OnBoosterPurchased()
    {
        OnHidePressed();
    }

}
