/*
 * Ends a run on either a failure report or reaching the finish, then shows the matching dialogue.
 * The first such event calls SetGameover, which sets a shared flag so later reports are ignored.
 * It also quiets sound, freezes the vehicle's fuel, timer and speed display, and hides the pause
 * button. A failure plays its animator for one clip length before opening the failed dialogue,
 * while the finish checks the box and time tasks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/** Responsible for popping up failed state dialogues on failed missions/tasks
 */
public class PopUpManager : MonoBehaviour {

    public static PopUpManager instance;

    public Animator trapped;
    public Animator outOfFuel;
    public Animator flippedOver;
    public Animator tooSlow;

    public FinishedDialogue finishedDialogue;
    public TimeTask timeTask;
    public BoxTask boxTask;
    public GameObject pauseButton;
    public PanelSpeedHand speedHand;

    private bool isGameover = false;

    private void Awake()
    {
        // The newest component replaces the static reference; Destroy removes only the previous
        // component, not its GameObject.
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    private void SetGameover()
    {
        // Set first, so any event arriving during the steps below or a failure animation sees the
        // run as over.
        isGameover = true;
        UISoundEffectController.instance.LowerThemeSongVolume();
        GameObject vehicle = GameObject.FindGameObjectWithTag("Vehicle");
        vehicle.GetComponent<VehicleFuelController>().SetGameOver();
        vehicle.GetComponentInChildren<EngineSoundController>().GameFinished();
        vehicle.GetComponentInChildren<BoosterSoundController>().GameFinished();
        timeTask.Pause();
        pauseButton.gameObject.SetActive(false);
        speedHand.SetGameover();
    }

    public void OnVehicleTrapped()
    {
        print("Trapped");
        // StartCoroutine runs the coroutine up to its first yield at once, so the flag is set
        // before this call returns and a second failure in the same frame is ignored.
        if(!isGameover)
            StartCoroutine(LaunchFailedStateDelayed(trapped, "TRAPPED"));
    }

    public void OnOutOfFuel()
    {
        print("Out of fuel");
        if (!isGameover)
            StartCoroutine(LaunchFailedStateDelayed(outOfFuel, "OUT OF FUEL"));
    }

    public void OnFlippedOver()
    {
        print("Flipped over");
        if (!isGameover)
            StartCoroutine(LaunchFailedStateDelayed(flippedOver, "FLIPPED OVER"));
    }

    public void OnTooSlow()
    {
        print("Too slow");
        if (!isGameover)
            StartCoroutine(LaunchFailedStateDelayed(tooSlow, "TOO SLOW"));
    }

    

    public void OnFinishReached()
    {
        if (!isGameover)
        {
            print("FINISHED!");
            DetermineTasksCompletion();
        } else
        {
            // Reached after a failure already ended the run, so nothing further is shown.
            print("Finished (ALMOST)!");
        }
    }

    private void DetermineTasksCompletion()
    {
        SetGameover();

        bool isBoxTaskCompleted = boxTask.IsBoxTaskCompleted();
        bool isTimeTaskCompleted = timeTask.IsTimeTaskCompleted();

        // Both tasks met shows success; only boxes met reports OUT OF TIME; only time met reports
        // the box count from boxTask; neither met reports both.
        if(isBoxTaskCompleted && isTimeTaskCompleted)
        {
            finishedDialogue.ShowFinishedState();
        } else if(isBoxTaskCompleted && !isTimeTaskCompleted)
        {
            finishedDialogue.ShowFailedState("OUT OF TIME");
        } else if(!isBoxTaskCompleted && isTimeTaskCompleted)
        {
            finishedDialogue.ShowFailedState(boxTask.GetBoxesDestroyedString() + " BOXES HIT");
        } else
        {
            finishedDialogue.ShowFailedState("TASKS NOT COMPLETED");
        }
    }

    private IEnumerator LaunchFailedStateDelayed(Animator animator, string reason)
    {
        SetGameover();

        animator.gameObject.SetActive(true);

        // A just activated animator plays its first state at its next update, so the clip is read
        // a frame later.
        yield return null;
        // The clip playing on layer 0 sets the wait, so a 1.5 s clip stays up 1.5 s before the
        // dialogue opens.
        float delay = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        yield return new WaitForSeconds(delay);

        animator.gameObject.SetActive(false);

        finishedDialogue.ShowFailedState(reason);
    }

}
