/*
 * Sets the five mission indicators from one current-mission index: missions before the index show
 * as completed, the one at the index shows as current and the rest show as locked.
 */
using UnityEngine;

public class MapBoardIndicators : MonoBehaviour {

    public MapBoardIndicator mission1;
    public MapBoardIndicator mission2;
    public MapBoardIndicator mission3;
    public MapBoardIndicator mission4;
    public MapBoardIndicator mission5;

    /// <summary>
    /// Index 5 marks all five as completed; values outside 0–5 leave every indicator as it was.
    /// </summary>
    public void ActivateIndicators(int currentMissionIndex)
    {
        if (currentMissionIndex == 0)
        {
            mission1.SetMissionCurrent();
            mission2.SetMissionLocked();
            mission3.SetMissionLocked();
            mission4.SetMissionLocked();
            mission5.SetMissionLocked();
        }
        else if (currentMissionIndex == 1)
        {
            // With index 1, mission 1 is done and mission 2 is the one to play.
            mission1.SetMissionCompleted();
            mission2.SetMissionCurrent();
            mission3.SetMissionLocked();
            mission4.SetMissionLocked();
            mission5.SetMissionLocked();
        }
        else if (currentMissionIndex == 2)
        {
            mission1.SetMissionCompleted();
            mission2.SetMissionCompleted();
            mission3.SetMissionCurrent();
            mission4.SetMissionLocked();
            mission5.SetMissionLocked();
        }
        else if (currentMissionIndex == 3)
        {
            mission1.SetMissionCompleted();
            mission2.SetMissionCompleted();
            mission3.SetMissionCompleted();
            mission4.SetMissionCurrent();
            mission5.SetMissionLocked();
        }
        else if (currentMissionIndex == 4)
        {
            mission1.SetMissionCompleted();
            mission2.SetMissionCompleted();
            mission3.SetMissionCompleted();
            mission4.SetMissionCompleted();
            mission5.SetMissionCurrent();
        }
        else if (currentMissionIndex == 5)
        {
            // No current marker is left once the whole station is completed.
            mission1.SetMissionCompleted();
            mission2.SetMissionCompleted();
            mission3.SetMissionCompleted();
            mission4.SetMissionCompleted();
            mission5.SetMissionCompleted();
        }
    }
}
