/*
 * Decides, shortly after start, whether to show a rating prompt, then runs a two-step exchange in
 * one panel. A saved rate state of 0, 1 or 2 picks which attempt's thresholds apply, and any other
 * value shows nothing. A yes to the first question leads to the rate question, and a no leads to
 * the feedback question. The second answer either opens the store page or a feedback mail and
 * saves state 3, or declines and advances the state so the next, higher threshold applies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateDialogue : MonoBehaviour {

    public StationManager stationManager;
    public Text questionText;   
    public Text yesButtonText;
    public Text noButtonText;

    private State promptQuestion = new State("ENJOYING\nRAILROAD MADNESS?", "YES!", "NOT REALLY");
    private State rateQuestion = new State("HOW ABOUT LEAVING\nA REVIEW, THEN?", "OK, SURE", "NO, THANKS");
    private State feedbackQuestion = new State("WOULD YOU MIND\nGIVING US SOME FEEDBACK?", "OK, SURE", "NO, THANKS");

    [System.Serializable]
    public class State
    {
        public string question;
        public string yesButton;
        public string noButton;

        /// <summary>
        /// The handlers only ever set these to true, so each dialogue instance goes through the
        /// exchange once.
        /// </summary>
        [HideInInspector]
        public bool isActivated = false;

        public State(string question, string yes, string no)
        {
            this.question = question;
            this.yesButton = yes;
            this.noButton = no;
        }
    }

    private class RateAttempt
    {
        public int minStationsCompleted;
        public int minMissionsCompleted;

        public RateAttempt(int minStations, int minMissions)
        {
            minStationsCompleted = minStations;
            minMissionsCompleted = minMissions;
        }

        public bool ShouldShow(int stationsCompleted, int missionsCompleted)
        {
            // Either threshold is enough: with 2 stations and 5 missions the first attempt (3, 5)
            // shows, since 5 >= 5.
            if(stationsCompleted>= minStationsCompleted || missionsCompleted >= minMissionsCompleted)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Index matches the saved rate state: 0 uses the first attempt, 1 the second and 2 the third.
    /// </summary>
    private RateAttempt firstAttempt = new RateAttempt(3, 5);
    private RateAttempt secondAttempt = new RateAttempt(5, 10);
    private RateAttempt thirdAttempt = new RateAttempt(15, 25);

	void Start () {
        StartCoroutine(DetermineRateState());
	}

    private IEnumerator DetermineRateState()
    {
        yield return new WaitForSeconds(0.1f);

        // The current unlocked station value is what ShouldShow compares against the stations
        // threshold.
        int stationsUnlocked = GamePreferences.preferences.GetCurrentStationUnlocked();
        int missionsCompleted = GetMissionsCompleted();
        int ratedState = GamePreferences.preferences.GetGameRateState();

        switch (ratedState)
        {
            case 0:
                if (firstAttempt.ShouldShow(stationsUnlocked, missionsCompleted))
                {
                    GetComponent<Animator>().Play("Show");
                    Initialize();
                }      
                break;
            case 1:
                if (secondAttempt.ShouldShow(stationsUnlocked, missionsCompleted))
                {
                    GetComponent<Animator>().Play("Show");
                    Initialize();
                }
                break;
            case 2:
                if (thirdAttempt.ShouldShow(stationsUnlocked, missionsCompleted))
                {
                    GetComponent<Animator>().Play("Show");
                    Initialize();
                }
                break;
            // State 3, saved once the player rates or sends feedback, and any higher value land
            // here, so the prompt is not shown again.
            default:
                break;
        }
    }

    private int GetMissionsCompleted()
    {
        // The stored value is used as an index, so +1 counts stations 0 through the current one.
        // With value 1 the loop checks stations 0 and 1, up to ten missions. The stations array
        // must hold at least that many entries.
        int stationsUnlocked = GamePreferences.preferences.GetCurrentStationUnlocked() + 1;
        int missionsCompleted = 0;

        for(int a = 0; a < stationsUnlocked; a++)
        {
            missionsCompleted += stationManager.stations[a].mission1.isCompleted ? 1 : 0;
            missionsCompleted += stationManager.stations[a].mission2.isCompleted ? 1 : 0;
            missionsCompleted += stationManager.stations[a].mission3.isCompleted ? 1 : 0;
            missionsCompleted += stationManager.stations[a].mission4.isCompleted ? 1 : 0;
            missionsCompleted += stationManager.stations[a].mission5.isCompleted ? 1 : 0;
        }

        return missionsCompleted;
    }

    /// <summary>
    /// Runs right after the Show animation starts, so the panel opens on the first question.
    /// </summary>
    private void Initialize()
    {
        questionText.text = promptQuestion.question;
        yesButtonText.text = promptQuestion.yesButton;
        noButtonText.text = promptQuestion.noButton;
    }

    public void OnYesPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();

        // The first press only moves on to the rate question; a second press acts on whichever
        // follow-up is showing, then hides the panel.
        if (!promptQuestion.isActivated)
        {
            promptQuestion.isActivated = true;
            rateQuestion.isActivated = true;
            ShowRateUsQuestion();
        } else
        {
            if (rateQuestion.isActivated)
            {
                // Saving 3 sends DetermineRateState to its default case from now on.
                GamePreferences.preferences.SetGameRateState(3);
                RateGameButtonPressed();
            }
            else if (feedbackQuestion.isActivated)
            {
                GamePreferences.preferences.SetGameRateState(3);
                SendFeedback();
            }

            GetComponent<Animator>().Play("Hide");
        }
    }
    

    public void OnNoPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();

        if (!promptQuestion.isActivated)
        {
            promptQuestion.isActivated = true;
            feedbackQuestion.isActivated = true;
            ShowFeedbackQuestion();
        }
        else
        {
            if (rateQuestion.isActivated)
            {
                // Declining advances the attempt: state 0 becomes 1, so the next check needs 5
                // stations or 10 missions. From 2 it becomes 3, and prompting stops.
                GamePreferences.preferences.SetGameRateState(GamePreferences.preferences.GetGameRateState() + 1);
            }
            else if (feedbackQuestion.isActivated)
            {
                GamePreferences.preferences.SetGameRateState(GamePreferences.preferences.GetGameRateState() + 1);
            }

            GetComponent<Animator>().Play("Hide");
        }
    }

    private void ShowRateUsQuestion()
    {
        questionText.text = rateQuestion.question;
        yesButtonText.text = rateQuestion.yesButton;
        noButtonText.text = rateQuestion.noButton;
    }

    private void ShowFeedbackQuestion()
    {
        questionText.text = feedbackQuestion.question;
        yesButtonText.text = feedbackQuestion.yesButton;
        noButtonText.text = feedbackQuestion.noButton;
    }

    private void RateGameButtonPressed()
    {
        Application.OpenURL("market://details?id=com.ixratia.railroadmadness");
    }

    private void SendFeedback()
    {
        string email = "feedback@studio.example";
        string subject = MyEscapeURL("Feedback: Railroad Madness (v" + Application.version + ")");
        string body = MyEscapeURL("Thank you for taking the time to let us know how we could improve your playing experience :)");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
