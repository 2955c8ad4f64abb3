/*
 * Reward popup that rolls a random gem amount from the completed or failed range. It shows the
 * amount and saves it as soon as the popup opens. Hiding works like an animated close: it plays
 * "Hide" or "Fly Up", waits the clip length in real time, then deactivates. Collect closes with
 * "Fly Up".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ThankYouDialogue : MonoBehaviour
{
    public Text rewardText;
    public Range failedRewardRange;
    public Range completedRewardRange;
    int rewardAmount;
    bool isHiding;

    public void OnShowPressed(bool isCompletedState) {

        UISoundEffectController.instance.PlayButtonClick();
        gameObject.SetActive(true);

        GetComponent<Animator>().Play("Show");

        if(isCompletedState) {
            // The int overload of Random.Range excludes max, so min 10 and max 20 yields 10
            // through 19. If min equals max, it returns min.
            rewardAmount = Random.Range(completedRewardRange.min, completedRewardRange.max);
            rewardText.text = "+" + rewardAmount;
        } else {
            rewardAmount = Random.Range(failedRewardRange.min, failedRewardRange.max);
            rewardText.text = "+" + rewardAmount;
        }

        // Saved when the popup opens, not on collect, so every call adds another reward.
        GamePreferences.preferences.SaveGemsEarned(rewardAmount);
    }

    public void OnHidePressed() {

        if (isHiding) return;
        UISoundEffectController.instance.PlayButtonClick();
        StartCoroutine(DisableDelay(false));
    }

    /// <summary>
    /// Plays no click, because OnCollectPressed already plays one before calling this.
    /// </summary>
    public void OnHidePressed(bool flyUp) {

        if (isHiding) return;
        StartCoroutine(DisableDelay(flyUp));
    }

    IEnumerator DisableDelay(bool flyUp) {

        isHiding = true;

        if (flyUp) {

            GetComponent<Animator>().Play("Fly Up");
            yield return null;
            // WaitForSecondsRealtime ignores Time.timeScale, so the popup still closes while the
            // game is time-scaled to zero.
            yield return new WaitForSecondsRealtime(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
            gameObject.SetActive(false);

        } else {

            GetComponent<Animator>().Play("Hide");
            yield return null;
            yield return new WaitForSecondsRealtime(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
            gameObject.SetActive(false);
        }

        isHiding = false;
    }

    public void OnCollectPressed() {
        UISoundEffectController.instance.PlayButtonClick();
        OnHidePressed(true);
    }

    /// <summary>
    /// min is inclusive and max exclusive, as used by Random.Range above.
    /// </summary>
    [System.Serializable]
    public struct Range {
        public int min;
        public int max;
    }
}
