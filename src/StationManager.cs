/*
 * Prepares the station map when the scene starts. For every unlocked station it marks the first N
 * missions completed, where N is the saved count for that station. It picks a default station if
 * none is selected, and only then initializes the map and the info box, so both see the updated
 * flags. The static selection fields live outside any scene object and are read by other scripts
 * such as TaskManager.
 */
using System;
using UnityEngine;

public class StationManager : MonoBehaviour {

    /// <summary>
    /// -1 means nothing has been selected yet, and Start then replaces it with the station after
    /// the last unlocked one.
    /// </summary>
    public static int SELECTED_STATION = -1;
    public static int SELECTED_MISSION = 1;
    /// <summary>
    /// TaskManager reads this value, and when it is null it falls back to its own test mission.
    /// </summary>
    public static StationManager.MissionEntry selectedMission;

    public MapStationManager stationManager;
    public MapInformationBox infoBox;

    /// <summary>
    /// Indexed by station ID, so it needs at least stationUnlockedID + 1 entries or Start throws.
    /// </summary>
    public StationEntry[] stations;

    void Start() {

        print("Previously selected station: " + StationManager.SELECTED_STATION);

        int stationUnlockedID = GamePreferences.preferences.GetCurrentStationUnlocked();

        // The bound is inclusive, so an unlocked ID of 2 processes stations 0, 1 and 2.
        for(int i = 0; i <= stationUnlockedID; i++) {

            StationEntry station = stations[i];
            int missionUnlocked = GamePreferences.preferences.GetStationMissionCompleted(i);

            print("Station " + i + " missions unlocked " + missionUnlocked);

            // A saved count of 3 marks missions 1–3 completed and leaves 4 and 5 as serialized.
            // Values outside 0–5 match no case and change nothing.
            switch(missionUnlocked) {
                case 5:
                    station.mission1.isCompleted = true;
                    station.mission2.isCompleted = true;
                    station.mission3.isCompleted = true;
                    station.mission4.isCompleted = true;
                    station.mission5.isCompleted = true;
                    break;
                case 4:
                    station.mission1.isCompleted = true;
                    station.mission2.isCompleted = true;
                    station.mission3.isCompleted = true;
                    station.mission4.isCompleted = true;
                    break;
                case 3:
                    station.mission1.isCompleted = true;
                    station.mission2.isCompleted = true;
                    station.mission3.isCompleted = true;
                    break;
                case 2:
                    station.mission1.isCompleted = true;
                    station.mission2.isCompleted = true;
                    break;
                case 1:
                    station.mission1.isCompleted = true;
                    break;
                case 0:
                    break;
            }
        }

        // If no station was selected yet, this selects the next one after the unlocked ones
        if (StationManager.SELECTED_STATION == -1)
            StationManager.SELECTED_STATION = stationUnlockedID + 1;

        // Runs after the completion flags and the default selection are set.
        stationManager.Initialize();
        infoBox.Initialize();
    }

    /// <summary>
    /// Each station has exactly five fixed mission slots.
    /// </summary>
    [Serializable]
    public class StationEntry {

        public MissionEntry mission1;
        public MissionEntry mission2;
        public MissionEntry mission3;
        public MissionEntry mission4;
        public MissionEntry mission5;
    }

    [Serializable]
    public class MissionEntry {

        public MissionType missionType;
        public int payout;
        /// <summary>
        /// Used only by the DESTROY mission types, which TaskManager passes to the box task.
        /// </summary>
        public int obstaclesCount;
        /// <summary>
        /// Given in seconds and used by the FINISH_IN_SECONDS mission types for the time task.
        /// </summary>
        public int timeLimit;
        public bool isCompleted;

        public enum MissionType {
            CROSS_THE_FINISH_LINE,
            DESTROY_OBSTACLES,
            FINISH_IN_SECONDS,
            DESTROY_AND_FINISH_IN_SECONDS
        }

        public string GetTextCrossTheFinishLine() {
            return "CROSS THE\nFINISH\nLINE";
        }

        public string GetTextDestroyObstacles(int obstaclesNumber) {
            return "DESTROY\n" + obstaclesNumber + "\nOBSTACLES\nAND FINISH";
        }

        /// <summary>
        /// For example, 125 gives minutes 2 and remainder 5, so "2M 5S". 45 gives "45S" because a
        /// zero minute part is left out.
        /// </summary>
        public string GetTextFinishInSeconds(int seconds) {

            string time = string.Empty;

            int remainingSeconds = seconds % 60;
            int minutes = seconds / 60;

            if (minutes > 0)
                time = (minutes + "M ");

            time += (remainingSeconds + "S");

            return "FINISH\nIN LESS THAN\n" + time;
        }

        /// <summary>
        /// Same time format as above, but the obstacle count shares a line with the word OBSTACLES.
        /// </summary>
        public string GetTextDestroyAndFinishInSeconds(int obstaclesNumber, int seconds) {

            string time = string.Empty;

            int remainingSeconds = seconds % 60;
            int minutes = seconds / 60;

            if (minutes > 0)
                time = (minutes + "M ");

            time += (remainingSeconds + "S");

            return "DESTROY\n" + obstaclesNumber + " OBSTACLES\nAND FINISH WITHIN\n" + time;
        }
    }
}
