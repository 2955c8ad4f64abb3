/*
 * Fills in the map board for a chosen station. It stores the station index and derives the current
 * mission from that station's completion flags. It then passes that index to the indicator,
 * description and button helpers and writes the station title. The index passed in must be valid
 * for stationManager.stations.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBoardController : MonoBehaviour {
    
    public StationManager stationManager;
    public MapBoardIndicators indicatorManager;
    public MapBoardMissionDescription descriptionManager;
    public MapBoardButtonsManager buttonManager;

    public Text stationTitleText;

    /// <summary>
    /// Ranges from 0 to 5, where 5 means every mission of the station is completed.
    /// </summary>
    private int currentStationIndex;
    private int currentMissionIndex;

    /// <summary>
    /// Raised when station is selected
    /// </summary>
    /// <param name="index">Index.</param>
    public void OnStationSelected(int index)
    {
        currentStationIndex = index;
        currentMissionIndex = DetermineCurrentMissionIndex();

        PopulateIndicators(currentMissionIndex);
        PopulateDescription(currentMissionIndex);
        SetStationName();
        SetAppropriateButton(currentMissionIndex);
    }

    private int DetermineCurrentMissionIndex()
    {
        // The checks run from mission 5 down, so the highest completed mission wins: with missions
        // 1–3 completed the result is 3, which makes the fourth mission current.
        int currentMissionIndex = 0;

        StationManager.StationEntry station = stationManager.stations[currentStationIndex];
        if (station.mission5.isCompleted) currentMissionIndex = 5;
        else if (station.mission4.isCompleted) currentMissionIndex = 4;
        else if (station.mission3.isCompleted) currentMissionIndex = 3;
        else if (station.mission2.isCompleted) currentMissionIndex = 2;
        else if (station.mission1.isCompleted) currentMissionIndex = 1;
        else currentMissionIndex = 0;

        return currentMissionIndex;
    }

    private void PopulateIndicators(int currentMissionIndex)
    {
        indicatorManager.ActivateIndicators(currentMissionIndex);
    }

    private void PopulateDescription(int currentMissionIndex)
    {
        descriptionManager.SetMissionDescription(currentMissionIndex, stationManager.stations[currentStationIndex]);
    }

    private void SetStationName()
    {
        // Index 0 is shown as "STATION 1".
        stationTitleText.text = "STATION " + (currentStationIndex + 1);
    }

    private void SetAppropriateButton(int currentMissionIndex)
    {
        buttonManager.SetStationButton(stationManager, currentStationIndex, currentMissionIndex);
    }

    /// <summary>
    /// Raised when the back button is pressed
    /// </summary>
    public void OnBackButtonPressed()
    {
        // The click sound plays before the main menu scene is launched.
        UISoundEffectController.instance.PlayButtonClick();
        GameStateManager.manager.LaunchMainMenuScene();
    }
}
