/*
 * Counts the missions not yet completed across the stations the player can reach and writes that
 * count into a text label; the text is only up to date after Initialize runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapInformationBox : MonoBehaviour {

    public StationManager stationManager;

    public Text informationText;

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public void Initialize()
    {
        DetermineMissionsAvailable();
    }

    /// <summary>
    /// Determines the missions available.
    /// </summary>
    private void DetermineMissionsAvailable()
    {
        int stationNumberAbsolute = 0;
        // Stations count as reached in order while their first mission is completed, plus the next
        // station unless every station has already been reached.
        for (int i = 0; i < stationManager.stations.Length; i++)
        {
            if (stationManager.stations[i].mission1.isCompleted) stationNumberAbsolute++;
            else break;
        }

        if (stationNumberAbsolute != stationManager.stations.Length) stationNumberAbsolute++;
        
        //Now we know the absolute count of pages number available

        int missionsAvailable = 0;

        // Example: station 0 fully done, station 1 with two missions done and station 2 untouched
        // gives 0 + 3 + 5 = 8.
        for (int i = 0; i < stationNumberAbsolute; i++)
        {
            missionsAvailable += stationManager.stations[i].mission1.isCompleted ? 0 : 1;
            missionsAvailable += stationManager.stations[i].mission2.isCompleted ? 0 : 1;
            missionsAvailable += stationManager.stations[i].mission3.isCompleted ? 0 : 1;
            missionsAvailable += stationManager.stations[i].mission4.isCompleted ? 0 : 1;
            missionsAvailable += stationManager.stations[i].mission5.isCompleted ? 0 : 1;
        }

        informationText.text = missionsAvailable + " MISSIONS AVAILABLE";
    }
}
