using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Map dialog showing the reward of a completed station; the reward is credited as soon as the
/// dialog shows.
/// </summary>
public class MissionFinishedDialogue : MonoBehaviour
{
    public Text rewardText;

    /// <summary>
    /// Gems paid for completing a station.
    /// </summary>
    public int rewardAmount;

    bool isHiding;
    bool isRewardCredited;

    public void ShowTheDialogue() {

        gameObject.SetActive(true);

        GetComponent<Animator>().Play("Show");

        rewardText.text = "+" + rewardAmount;

        // Gems are saved as soon as the dialog shows, and only once, however often it is shown.
        if (!isRewardCredited) {
            isRewardCredited = true;
            GamePreferences.preferences.SaveGemsEarned(rewardAmount);
        }
    }

    public void OnHidePressed() {

        if (isHiding) return;
        UISoundEffectController.instance.PlayButtonClick();
        StartCoroutine(DisableDelay());
    }

    IEnumerator DisableDelay() {

        isHiding = true;

        GetComponent<Animator>().Play("Hide");
        yield return null;
        yield return new WaitForSecondsRealtime(GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length);
        gameObject.SetActive(false);

        isHiding = false;
    }
}
