/*
 * Switches the board between an all-completed panel and one mission's details, choosing by the
 * current mission index.
 */
using UnityEngine;

public class MapBoardMissionDescription : MonoBehaviour {

    public MapBoardMissionDescNum missionDescription;
    public GameObject allMissionsCompleted;

    public void SetMissionDescription(int currentMissionIndex, StationManager.StationEntry currentStationEntry)
    {
        // Index 5 marks that every mission in the station is done, so only the completed panel is
        // shown.
        if (currentMissionIndex == 5)
        {
            allMissionsCompleted.SetActive(true);
            missionDescription.gameObject.SetActive(false);
        }
        else
        {
            allMissionsCompleted.SetActive(false);
            missionDescription.gameObject.SetActive(true);
            missionDescription.SetMissionTitle(currentMissionIndex);

            // The zero-based index maps to the one-based fields: 0 gives mission1 and 4 gives
            // mission5.
            if (currentMissionIndex == 0) missionDescription.SetMissionDescription(currentStationEntry.mission1);
            else if (currentMissionIndex == 1) missionDescription.SetMissionDescription(currentStationEntry.mission2);
            else if (currentMissionIndex == 2) missionDescription.SetMissionDescription(currentStationEntry.mission3);
            else if (currentMissionIndex == 3) missionDescription.SetMissionDescription(currentStationEntry.mission4);
            else if (currentMissionIndex == 4) missionDescription.SetMissionDescription(currentStationEntry.mission5);
        }

    }
}
