using UnityEngine;
using UnityEngine.UI;

public class TimeTask : MonoBehaviour {

    public float missionTime;
    public Color failedColor;
    public Sprite failedIcon;

    bool isOutOfTime;
    Text timeRemainingText;

    float elapsedDuration;
    bool isMission;
    /// <summary>
    /// Starts paused; the clock runs only after StartCountDown when the vehicle first moves.
    /// </summary>
    bool isPaused = true;
    bool isStarted;

    void Awake() {
        timeRemainingText = GetComponentInChildren<Text>();
    }

    /// <summary>
    /// Counts in FixedUpdate, where Time.deltaTime is the fixed step, so elapsed time follows
    /// physics steps.
    /// </summary>
    void FixedUpdate() {

        // Count down only while not paused and not out of time yet
        if (!isOutOfTime && !isPaused) {

            elapsedDuration += Time.deltaTime;
            UpdateTimer();

            // Strictly greater, so reaching the limit exactly still counts as in time.
            if (elapsedDuration > missionTime)
                RanOutOfTime();
        }
    }

    public void Initialize(float time) {

        missionTime = time;
        isMission = true;
        UpdateTimer();
    }

    void UpdateTimer() {

        // Rounds up so the display reads 1 S until the time has fully run out; with a 30 limit and
        // 29.2 elapsed it shows 1 S.
        int time = Mathf.CeilToInt(missionTime - elapsedDuration);
        timeRemainingText.text = time + " S";
    }

    void RanOutOfTime() {

        isOutOfTime = true;

        timeRemainingText.color = failedColor;
        // Expects the failure icon Image under the first child.
        transform.GetChild(0).GetComponentInChildren<Image>().sprite = failedIcon;
    }

    public void StartCountDown() {
        isStarted = true;
        isPaused = false;
    }

    public void Pause() {
        isPaused = true;
    }

    public void Resume() {
        // Before the first move the clock stays paused.
        isPaused = !isStarted;
    }

    /// <summary>
    /// Returns true if this is not a mission, otherwise whether time has not run out
    /// </summary>
    public bool IsTimeTaskCompleted() {

        if (isMission)
            return !isOutOfTime;

        return true;
    }
}
