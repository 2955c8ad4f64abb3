/*
 * Sets up the task displays for the selected mission. At Start it finds its time, box and distance
 * task children and takes the mission from StationManager.selectedMission, or from testMission if
 * that is null. It then deactivates all three tasks and activates and initializes only the ones
 * the mission type needs. Pause, resume and first-movement events are passed to the time task.
 */
using UnityEngine;

public class TaskManager : MonoBehaviour {

    public StationManager.MissionEntry testMission;

    TimeTask timeTask;
    BoxTask boxTask;
    DistanceTask distanceTask;

    void Start() {
        // GetComponentInChildren without includeInactive skips inactive children, so these objects
        // must be active at Start or the fields stay null.
        timeTask = GetComponentInChildren<TimeTask>();
        boxTask = GetComponentInChildren<BoxTask>();
        distanceTask = GetComponentInChildren<DistanceTask>();

        DetermineTask();
    }

    void DetermineTask() {

        StationManager.MissionEntry mission = StationManager.selectedMission;

        if (mission == null) {
            print("Mission is null: TESTING MODE");
            mission = testMission;
        }

        // Hides all three tasks first, so the switch below only needs to turn on the ones in use.
        timeTask.gameObject.SetActive(false);
        boxTask.gameObject.SetActive(false);
        distanceTask.gameObject.SetActive(false);

        // The distance task is initialized for every type, since every case activates it.
        distanceTask.Initialize(this);

        switch (mission.missionType) {

            case StationManager.MissionEntry.MissionType.CROSS_THE_FINISH_LINE:
                // It's always active
                distanceTask.gameObject.SetActive(true);
                break;

            case StationManager.MissionEntry.MissionType.DESTROY_OBSTACLES:
                distanceTask.gameObject.SetActive(true);
                boxTask.gameObject.SetActive(true);
                boxTask.Initialize(mission.obstaclesCount);
                break;

            case StationManager.MissionEntry.MissionType.FINISH_IN_SECONDS:
                distanceTask.gameObject.SetActive(true);
                timeTask.gameObject.SetActive(true);
                // This sets only the time limit. The countdown waits for VehicleHasMoved.
                timeTask.Initialize(mission.timeLimit);
                break;

            case StationManager.MissionEntry.MissionType.DESTROY_AND_FINISH_IN_SECONDS:
                boxTask.gameObject.SetActive(true);
                distanceTask.gameObject.SetActive(true);
                timeTask.gameObject.SetActive(true);
                timeTask.Initialize(mission.timeLimit);
                boxTask.Initialize(mission.obstaclesCount);
                break;
        }
    }

    /// <summary>
    /// These forward to timeTask even when it is deactivated. An inactive object gets no
    /// FixedUpdate, so it never counts down.
    /// </summary>
    public void PausePressed() {
        timeTask.Pause();
    }

    public void ResumePressed() {
        timeTask.Resume();
    }

    public void VehicleHasMoved() {
        // Starts the clock on the first movement. Until then, TimeTask's Resume keeps it paused.
        timeTask.StartCountDown();
    }
}
