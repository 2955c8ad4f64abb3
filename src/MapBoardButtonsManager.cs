/*
 * Sets up the station board's button and turns a press into a mission selection. SetStationButton
 * stores the station, mission and manager, and shows the freerun button for mission index 5 or the
 * choose button otherwise. A press writes the selection into StationManager's static fields and
 * then launches the garage scene.
 */
using UnityEngine;

public class MapBoardButtonsManager : MonoBehaviour {

	public GameObject chooseButton;
	public GameObject freerunButton;

	private int currentStationIndex;
	private int currentMissionIndex;
	private StationManager stationManager;

	public void SetStationButton(StationManager stationManager, int currentStationIndex, int currentMissionIndex) {
		this.currentMissionIndex = currentMissionIndex;
		this.currentStationIndex = currentStationIndex;
		this.stationManager = stationManager;

		// Freerun mode
		if (currentMissionIndex == 5) {
			chooseButton.SetActive(false);
			freerunButton.SetActive(true);
		}
		// Normal choose button
		else {
			chooseButton.SetActive(true);
			freerunButton.SetActive(false);
		}
	}

	
	
	public void OnButtonPressed() {
		UISoundEffectController.instance.PlayButtonClick();
		SetAppropriateMission();

		print("Launched station: " + StationManager.SELECTED_STATION);
		GameStateManager.manager.LaunchGarageScene();
	}

	private void SetAppropriateMission() {
		// The static selection is 1-based; station index 2 becomes SELECTED_STATION 3.
		StationManager.SELECTED_STATION = currentStationIndex + 1;
		StationManager.SELECTED_MISSION = currentMissionIndex + 1;

		// Freerun
		if (currentMissionIndex == 5) {
			StationManager.MissionEntry mission = stationManager.stations[currentStationIndex].mission1;
			// Freerun reuses mission1's entry at half payout, rounded to an int: 250 becomes 125.
			mission.payout = Mathf.RoundToInt(mission.payout * 0.5f);
			StationManager.selectedMission = mission;
		}
		else {
			// Any index outside 0 to 5 leaves selectedMission as it was.
			switch (currentMissionIndex) {
			case 0: StationManager.selectedMission = stationManager.stations[currentStationIndex].mission1; break;
			case 1: StationManager.selectedMission = stationManager.stations[currentStationIndex].mission2; break;
			case 2: StationManager.selectedMission = stationManager.stations[currentStationIndex].mission3; break;
			case 3: StationManager.selectedMission = stationManager.stations[currentStationIndex].mission4; break;
			case 4: StationManager.selectedMission = stationManager.stations[currentStationIndex].mission5; break;
			}
		}
	}
}
