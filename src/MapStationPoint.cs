using UnityEngine;

/// <summary>
/// One station marker on the map; its state objects are chosen by SetStationState.
/// </summary>
public class MapStationPoint : MonoBehaviour {

    public GameObject station;
    public GameObject stationNew;
    public GameObject stationCompleted;
    public GameObject currentStation;
    public GameObject currentStationCompleted;
    public GameObject comingSoon;

    private MapStationManager stationManager;
    private int stationIndex;

    public void SetStationState(int currentMissionIndex, int stationIndex, bool isStationSelected, MapStationManager stationManager)
    {
        this.stationManager = stationManager;
        this.stationIndex = stationIndex;

        gameObject.SetActive(true);

        // The new badge and coming soon marker are not reset here; they are set separately after
        // this call.
        station.SetActive(false);
        stationCompleted.SetActive(false);
        currentStation.SetActive(false);
        currentStationCompleted.SetActive(false);

        // 5 completed missions renders the completed variant of the marker.
        if (currentMissionIndex == 5)
        {
            if (isStationSelected) currentStationCompleted.SetActive(true);
            else stationCompleted.SetActive(true);
        }
        else
        {
            if (isStationSelected) currentStation.SetActive(true);
            else station.SetActive(true);
        }

    }

    /// <summary>
    /// Sets the station state to New
    /// </summary>
    public void SetStationNew()
    {
        stationNew.SetActive(true);
        station.SetActive(false);
    }

    /// <summary>
    /// Shows the coming soon promise.
    /// </summary>
    public void ShowComingSoonPromise()
    {
        comingSoon.SetActive(true);
    }

    /// <summary>
    /// Raised when the station on normal state is pressed
    /// </summary>
    public void OnStationPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        GamePreferences.preferences.SetSelectedStation(stationIndex);
        stationManager.OnStationIndexChanged(stationIndex);
    }

    /// <summary>
    /// Raised when the new station was pressed
    /// </summary>
    public void OnStationNewPressed()
    {
        UISoundEffectController.instance.PlayButtonClick();
        GamePreferences.preferences.SetSelectedStation(stationIndex);
        stationManager.OnStationIndexChanged(stationIndex);
        // Once opened the station stops showing as new and falls back to the normal marker.
        this.stationNew.SetActive(false);
        this.station.SetActive(true);
    }

    /// <summary>
    /// Raised when the station already completed button was pressed
    /// </summary>
    public void OnStationCompleted()
    {
        GamePreferences.preferences.SetSelectedStation(stationIndex);
        UISoundEffectController.instance.PlayButtonClick();
        stationManager.OnStationIndexChanged(stationIndex);
    }

    /// <summary>
    /// Raised when current station button was pressed
    /// </summary>
    public void OnCurrentStation()
    {
        GamePreferences.preferences.SetSelectedStation(stationIndex);
        UISoundEffectController.instance.PlayButtonClick();
        stationManager.OnStationIndexChanged(stationIndex);
    }

    /// <summary>
    /// Raised when current completed station button was pressed
    /// </summary>
    public void OnCurrentStationCompleted()
    {
        GamePreferences.preferences.SetSelectedStation(stationIndex);
        UISoundEffectController.instance.PlayButtonClick();
        stationManager.OnStationIndexChanged(stationIndex);
    }
    
}
