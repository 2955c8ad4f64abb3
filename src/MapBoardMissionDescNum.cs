/*
 * Writes a mission's heading and goal text. The heading is built from the zero-based index. The
 * goal text comes from the mission entry according to its type, with the obstacle count and time
 * limit passed in where that type uses them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBoardMissionDescNum : MonoBehaviour {

    public Text titleText;
    public Text descriptionText;

    public void SetMissionTitle(int currentMissionIndex)
    {
        // Index 0 is shown as "MISSION 1".
        titleText.text = "MISSION " + (currentMissionIndex + 1);
    }

    public void SetMissionDescription(StationManager.MissionEntry missionDetails)
    {
        // A mission type not matched below leaves the description empty.
        string description = string.Empty;

        switch (missionDetails.missionType)
        {
            case StationManager.MissionEntry.MissionType.CROSS_THE_FINISH_LINE:
                description = missionDetails.GetTextCrossTheFinishLine();
                break;

            case StationManager.MissionEntry.MissionType.DESTROY_OBSTACLES:
                description = missionDetails.GetTextDestroyObstacles(missionDetails.obstaclesCount);
                break;

            case StationManager.MissionEntry.MissionType.FINISH_IN_SECONDS:
                description = missionDetails.GetTextFinishInSeconds(missionDetails.timeLimit);
                break;

            case StationManager.MissionEntry.MissionType.DESTROY_AND_FINISH_IN_SECONDS:
                description = missionDetails.GetTextDestroyAndFinishInSeconds(missionDetails.obstaclesCount, missionDetails.timeLimit);
                break;

        }

        descriptionText.text = description;
    }
    
}
