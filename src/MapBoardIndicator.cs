/*
 * Shows one of three mission states by turning on exactly one of three child objects and turning
 * off the other two, so the states never overlap.
 */
using UnityEngine;

public class MapBoardIndicator : MonoBehaviour {

    public GameObject missionCompleted;
    public GameObject missionCurrent;
    public GameObject missionLocked;

    public void SetMissionCompleted()
    {
        missionCompleted.SetActive(true);
        missionCurrent.SetActive(false);
        missionLocked.SetActive(false);
    }

    public void SetMissionCurrent()
    {
        missionCompleted.SetActive(false);
        missionCurrent.SetActive(true);
        missionLocked.SetActive(false);
    }

    public void SetMissionLocked()
    {
        missionCompleted.SetActive(false);
        missionCurrent.SetActive(false);
        missionLocked.SetActive(true);
    }
}
