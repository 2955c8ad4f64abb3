/*
 * Drives a settings panel through its Animator, playing "Show" on open and either "Hide" or "Fly
 * Up" on close. Closing runs a coroutine that waits out the current clip and then deactivates the
 * panel, and isHiding blocks further hide presses until it finishes. Opening credits flies this
 * panel up and hands it to the credits dialogue, and OnCreditsClosed brings it back with "Fly
 * Down".
 */
using System.Collections;
using UnityEngine;

public class SettingsDialogue : MonoBehaviour {

    public CreditsDialogue credits;
    /// <summary>
    /// Set for the whole hide coroutine, so presses during the hide animation are ignored.
    /// </summary>
    bool isHiding;

    public void OnShowPressed() {
        UISoundEffectController.instance.PlayButtonClick();
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Show");
    }

    public void OnHidePressed() {

        if (isHiding) return;

        UISoundEffectController.instance.PlayButtonClick();
        StartCoroutine(DisableDelay(false));
    }

    public void OnHidePressed(bool flyUp) {

        if (isHiding) return;

        UISoundEffectController.instance.PlayButtonClick();
        StartCoroutine(DisableDelay(flyUp));
    }

    IEnumerator DisableDelay(bool flyUp) {

        isHiding = true;

        if (flyUp)
            GetComponent<Animator>().Play("Fly Up");
        else
            GetComponent<Animator>().Play("Hide");

        // Waits one frame so the animator has entered the new state before its clip length is
        // read.
        yield return null;
        // Uses scaled time, so a 0.5 s clip keeps the panel active about 0.5 s plus one frame.
        yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
        gameObject.SetActive(false);
        isHiding = false;
    }

    public void OnCreditsPressed() {
        OnHidePressed(true);
        // Passes this panel so the credits dialogue holds a reference back to it.
        credits.OnShowPressed(this);
    }

    public void OnCreditsClosed() {
        // Reactivates the panel directly, with no click sound and no isHiding check.
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("Fly Down");
    }

    public void OnPrivacyPolicyPressed(string url) {
        UISoundEffectController.instance.PlayButtonClick();
        Application.OpenURL(url);
    }
}
