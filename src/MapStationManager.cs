using UnityEngine;

/// <summary>
/// Builds the station points on the map, shows the pending station reward and keeps the board in
/// sync with the selected station.
/// </summary>
public class MapStationManager : MonoBehaviour {

    public StationManager stationManager;
    public MapBoardController boardController;
    public MissionFinishedDialogue finishedDialogue;

    private int currentStationIndex;
    private int stationsUnlocked;

    public static bool isJustMissionCompleted;
    public static bool isJustStationCompleted;

    /// <summary>
    /// Initialize this map.
    /// </summary>
    public void Initialize()
    {
        //If station has just been completed
        if (isJustStationCompleted)
        {
            // Cleared before claiming so the dialogue is not shown again on the next map load.
            isJustStationCompleted = false;
            //Claim the reward
            GamePreferences.preferences.ClaimStationReward();
            //Show the dialog
            finishedDialogue.ShowTheDialogue();
            print("showing reward from static");
        }
        else
        {
            //Otherwise
            if (!GamePreferences.preferences.IsStationRewardClaimed())
            {
                GamePreferences.preferences.ClaimStationReward();
                finishedDialogue.ShowTheDialogue();
                print("Showing reward from prefs");
            }
            
        }

        //Deactivate all the station points, to be activated if nescessary
        for (int i = 0; i < this.transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);

        //Determine how many stations have been unlocked
        stationsUnlocked = DetermineStationsUnlocked();

        //Determine current station index
        currentStationIndex = GamePreferences.preferences.GetSelectedStationIndex();

        // Station points are the first children in station order; child i must carry a
        // MapStationPoint for station i.
        InitializeStationPoints();
        
        //Update the board immediately
        boardController.OnStationSelected(currentStationIndex);
    }

    private void InitializeStationPoints()
    {
        //Iterate through all the unlocked stations
        for (int i = 0; i < stationsUnlocked; i++)
        {
            //Query the station point
            var station = transform.GetChild(i).GetComponent<MapStationPoint>();

            //Determine whether this station is selected
            bool isStationSelected = (i == currentStationIndex);

            //Determine current mission index for this specific station
            int currentMissionIndex = DetermineCurrentMissionIndex(stationManager.stations[i]);

            station.SetStationState(currentMissionIndex, i, isStationSelected, this);

            // Only the last unlocked station can show the coming soon marker or the new badge.
            if (i == stationsUnlocked - 1)
            {
                // Every station reached and its first mission started, so no further station
                // exists to unlock.
                if (stationsUnlocked == stationManager.stations.Length &&
                    stationManager.stations[stationsUnlocked - 1].mission1.isCompleted)
                {
                    station.ShowComingSoonPromise();
                }

                // The first station is never marked new, nor is the one currently selected.
                if (!stationManager.stations[stationsUnlocked - 1].mission1.isCompleted && !isStationSelected && i > 0)
                {
                    station.SetStationNew();
                }
            }
        }
    }

	/// <summary>
    /// Determines the stations the player has achieved.
    /// </summary>
    /// <returns>The stations unlocked.</returns>
    private int DetermineStationsUnlocked()
    {
        int stationNumberAbsolute = 0;
        for (int i = 0; i < stationManager.stations.Length; i++)
        {
            if (stationManager.stations[i].mission1.isCompleted) stationNumberAbsolute++;
            else break;
        }

        // Same rule as the information box: started stations plus the next one, capped at the
        // array length.
        if (stationNumberAbsolute != stationManager.stations.Length) stationNumberAbsolute++;

        return stationNumberAbsolute;
    }

    /// <summary>
    /// Determines the current mission index of the station.
    /// </summary>
    /// <returns>The current mission index of the station.</returns>
    private int DetermineCurrentMissionIndex(StationManager.StationEntry stationEntry)
    {
        // Counts completed missions in order, 0..5.
        int currentMissionIndex = 0;

        if (stationEntry.mission5.isCompleted) currentMissionIndex = 5;
        else if (stationEntry.mission4.isCompleted) currentMissionIndex = 4;
        else if (stationEntry.mission3.isCompleted) currentMissionIndex = 3;
        else if (stationEntry.mission2.isCompleted) currentMissionIndex = 2;
        else if (stationEntry.mission1.isCompleted) currentMissionIndex = 1;
        else currentMissionIndex = 0;

        return currentMissionIndex;
    }

    /// <summary>
    /// Raised when the station entry is changed
    /// </summary>
    /// <param name="newStationIndex">New station index.</param>
    public void OnStationIndexChanged(int newStationIndex)
    {
        currentStationIndex = newStationIndex;
        boardController.OnStationSelected(currentStationIndex);
        // Points are rebuilt so the selected highlight moves to the new station.
        InitializeStationPoints();
    }
}
