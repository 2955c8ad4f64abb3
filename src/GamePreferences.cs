/*
 * Persists player progress, vehicle upgrades, purchases, currencies and settings in PlayerPrefs
 * under fixed string keys. Several keys get a vehicle name, station index or "-station-mission"
 * appended, so each target gets its own entry. The first instance becomes the static preferences
 * and loads cached values in Awake. Coins and gems are cached in fields that the additive savers
 * build on. Boolean settings are stored as "True"/"False" strings and read back with bool.Parse.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePreferences : MonoBehaviour
{
	/// <summary>
	/// The first instance to run Awake wins. Later copies still run Awake but do not replace it.
	/// </summary>
	public static GamePreferences preferences;

	[HideInInspector]
	public GameObject selectedVehicle;
	[HideInInspector]
	public int vehicleSelectedIndex = 0;

	/// <summary>
	/// This count is kept in memory only and is never written to PlayerPrefs.
	/// </summary>
	public int boostersPurchased;
	
	/// <summary>
	/// These caches mirror the stored totals. SaveCoinsEarned and SaveGemsEarned add to the cache,
	/// not to a fresh read.
	/// </summary>
	private int coins = 0;
	private int gems = 0;

	/// <summary>
	/// When set, Awake wipes every PlayerPrefs entry, not only this class's keys, before loading.
	/// </summary>
	public bool clearAllPrefs = false;

	[HideInInspector]
	public bool isSoundOn = false;
	[HideInInspector]
	public bool isMusicOn = false;
	[HideInInspector]
	public bool isFpsOn = false;

	/////////////////////////

	readonly string STATION_MISSION_COMPLETED = "dsjaldj1jkdlasjdi3";
	readonly string STATION_UNLOCKED = "dsjaldj1jkdlasjdi3";

	/// <summary>
	/// Each upgrade key has the vehicle name appended, so every vehicle keeps its own level, which
	/// starts at 0.
	/// </summary>
	readonly string VEHICLE_UPGRADE_LEVEL_ENGINE = "sadiji1keflsdf";
	readonly string VEHICLE_UPGRADE_LEVEL_GEARBOX = "913jlkjdflksjf";
	readonly string VEHICLE_UPGRADE_LEVEL_HANDLING = "329dfsorfiposad";
	readonly string VEHICLE_UPGRADE_LEVEL_TIRE = "fdosfjklsdmfa";
	readonly string VEHICLE_UPGRADE_LEVEL_FUEL = "dif90jkasdl1r";

	readonly string VEHICLE_PURCHASED_ID = "130912kjsaldas13";
	readonly string SELECTED_VEHICLE = "1980ij2342jr1";

	readonly string SELECTED_STATION = "sad9-123jelaks1";
	readonly string CLAIMED_STATION_REWARD = "sad9-123091-3soad";

	readonly string COINS_EARNED = "sadjcxoijoqkwj";
	readonly string GEMS_EARNED = "sdakfiojk3rfdsk";

	readonly string MUSIC_PREFERENCE = "dslkajfdsoij213";
	readonly string SOUND_PREFERENCE = "sadlkj12k3j19fijd";
	readonly string FPS_PREFERENCE = "dsad1o32wedsad";

	readonly string SM_TWITTER_PAID = "dsalkjgds81";
	readonly string SM_FACEBOOK_PAID = "dsakljd1k239ueads";

	readonly string GAME_RATED = "12398023813j13123";

	readonly string ADS_REMOVED = "dsad90i1oj31kl23";

	readonly string MISSION_ATTEMPTS = "1fdsijflksdfj13esdf";

	void Awake()
	{
		if (preferences == null) 
		{
			preferences = this;
		}

		if (clearAllPrefs) 
		{
			PlayerPrefs.DeleteAll ();
		}

		// This must run after any wipe so that the caches start from what is stored.
		LoadPreferences ();
	}

	void LoadPreferences()
	{
		coins = GetCoinsEarned ();
		gems = GetGemsEarned ();

		// Sound and music default to on, and FPS defaults to off. A stored string that is not a
		// boolean makes bool.Parse throw.
		isSoundOn = bool.Parse (PlayerPrefs.GetString (SOUND_PREFERENCE, bool.TrueString));
		isMusicOn = bool.Parse (PlayerPrefs.GetString (MUSIC_PREFERENCE, bool.TrueString));
		isFpsOn = bool.Parse (PlayerPrefs.GetString (FPS_PREFERENCE, bool.FalseString));

		vehicleSelectedIndex = GetSelectedVehicleIndex ();
	}

	////////////////////Station Unlocking ////////////

	public void SaveCurrentStationUnlocked(int index)
	{
		PlayerPrefs.SetInt (STATION_UNLOCKED, index);
	}

	public int GetCurrentStationUnlocked()
	{
		// The default is 0 when nothing has been saved.
		return PlayerPrefs.GetInt (STATION_UNLOCKED, 0);
	}

	///////////// Mission

	public void SaveStationMissionCompleted(int stationIndex, int missionIndex)
	{
		// The key is the prefix plus the station index. A value of 0 from the getter means nothing
		// has been recorded.
		PlayerPrefs.SetInt (STATION_MISSION_COMPLETED + stationIndex, missionIndex);
	}

	public int GetStationMissionCompleted(int stationIndex)
	{	
		return PlayerPrefs.GetInt (STATION_MISSION_COMPLETED + stationIndex, 0);
	}

	/////////////// UPGRADES /////////////////

	public void SaveEngineUpgradeLevel(int upgradeLevel, string vehicleName)
	{
		PlayerPrefs.SetInt (VEHICLE_UPGRADE_LEVEL_ENGINE + vehicleName, upgradeLevel);
	}

	public int GetEngineUpgradeLevel(string vehicleName)
	{		
		return PlayerPrefs.GetInt (VEHICLE_UPGRADE_LEVEL_ENGINE + vehicleName, 0);
	}

	public void SaveGearboxUpgradeLevel(int upgradeLevel, string vehicleName)
	{
		PlayerPrefs.SetInt (VEHICLE_UPGRADE_LEVEL_GEARBOX + vehicleName, upgradeLevel);
	}

	public int GetGearboxUpgradeLevel(string vehicleName)
	{		
		return PlayerPrefs.GetInt (VEHICLE_UPGRADE_LEVEL_GEARBOX + vehicleName, 0);
	}

	public void SaveHandlingUpgradeLevel(int upgradeLevel, string vehicleName)
	{
		PlayerPrefs.SetInt (VEHICLE_UPGRADE_LEVEL_HANDLING + vehicleName, upgradeLevel);
	}

	public int GetHandlingUpgradeLevel(string vehicleName)
	{		
		return PlayerPrefs.GetInt (VEHICLE_UPGRADE_LEVEL_HANDLING + vehicleName, 0);
	}

	public void SaveTireUpgradeLevel(int upgradeLevel, string vehicleName)
	{
		PlayerPrefs.SetInt (VEHICLE_UPGRADE_LEVEL_TIRE + vehicleName, upgradeLevel);
	}

	public int GetTireUpgradeLevel(string vehicleName)
	{		
		return PlayerPrefs.GetInt (VEHICLE_UPGRADE_LEVEL_TIRE + vehicleName, 0);
	}

	public void SaveFuelUpgradeLevel(int upgradeLevel, string vehicleName)
	{
		PlayerPrefs.SetInt (VEHICLE_UPGRADE_LEVEL_FUEL + vehicleName, upgradeLevel);
	}

	public int GetFuelUpgradeLevel(string vehicleName)
	{		
		return PlayerPrefs.GetInt (VEHICLE_UPGRADE_LEVEL_FUEL + vehicleName, 0);
	}

	////////////// MONEY //////////////

	public void SaveCoinsEarned(int coinsToAdd)
	{
		// For example, a cache of 1 000 plus 450 stores 1 450. There is no range check, so a
		// negative amount lowers the balance.
		coins += coinsToAdd;
		PlayerPrefs.SetInt (COINS_EARNED, coins);
	}

	public int GetCoinsEarned()
	{
		return PlayerPrefs.GetInt (COINS_EARNED, 0);
	}

	public void SaveGemsEarned(int gemsToAdd)
	{
		gems += gemsToAdd;
		PlayerPrefs.SetInt (GEMS_EARNED, gems);
	}

	public int GetGemsEarned()
	{
		// The fallback is the cached gems, which is 0 during the first load.
		return PlayerPrefs.GetInt (GEMS_EARNED, gems);
	}

	public void SaveCoins(int coins)
	{
		// Unlike SaveCoinsEarned, this overwrites the balance with an absolute value.
		this.coins = coins;
		PlayerPrefs.SetInt (COINS_EARNED, coins);
	}

	public void SaveGems(int gems)
	{
		this.gems = gems;
		PlayerPrefs.SetInt (GEMS_EARNED, gems);
	}

	public void SetBoostersPurchased(int amount)
	{
		this.boostersPurchased = amount;
	}

	public int ConsumeBoostersPurchased()
	{
		// Reading and resetting together means a purchased batch is handed out only once.
		int v = this.boostersPurchased;
		this.boostersPurchased = 0;

		return v;
	}

	////////////// VEHICLE ///////////////

	public void SaveVehiclePurchased(string id)
	{
		PlayerPrefs.SetString (VEHICLE_PURCHASED_ID + id, bool.TrueString);
	}

	public bool IsVehiclePurchased(string id)
	{
		// An id is unpurchased until SaveVehiclePurchased writes True for it.
		return bool.Parse (PlayerPrefs.GetString (VEHICLE_PURCHASED_ID + id, bool.FalseString));
	}

	/***** Setter and Getter for BOOL Values */

	public void SetSoundOn() {
		isSoundOn = true;
		PlayerPrefs.SetString (SOUND_PREFERENCE, isSoundOn.ToString ());
	}
	public void SetSoundOff() {
		isSoundOn = false;
		PlayerPrefs.SetString (SOUND_PREFERENCE, isSoundOn.ToString ());
	}
	public void SetMusicOn() {
		isMusicOn = true;
		PlayerPrefs.SetString (MUSIC_PREFERENCE, isMusicOn.ToString());
	}
	public void SetMusicOff() {
		isMusicOn = false;
		PlayerPrefs.SetString (MUSIC_PREFERENCE, isMusicOn.ToString());
	}

	/***** Set and Bool Getter for SM PAID **/

	public bool IsTwitterPaid()
	{
		return bool.Parse (PlayerPrefs.GetString (SM_TWITTER_PAID, bool.FalseString));
	}

	public bool IsFacebookPaid()
	{
		return bool.Parse (PlayerPrefs.GetString (SM_FACEBOOK_PAID, bool.FalseString));
	}

	public void SetTwitterPaid()
	{
		PlayerPrefs.SetString (SM_TWITTER_PAID, bool.TrueString);
	}

	public void SetFacebookPaid()
	{
		PlayerPrefs.SetString (SM_FACEBOOK_PAID, bool.TrueString);
	}

	/***** Set and Int Getter for Selected Vehicle **/

	public void SetSelectedVehicle(int index)
	{
		PlayerPrefs.SetInt (SELECTED_VEHICLE, index);
	}

	public void SetSelectedStation(int index)
	{
		PlayerPrefs.SetInt (SELECTED_STATION, index);
	}

	public int GetSelectedVehicleIndex()
	{
		return PlayerPrefs.GetInt (SELECTED_VEHICLE, 0);
	}

	public int GetSelectedStationIndex()
	{
		return PlayerPrefs.GetInt (SELECTED_STATION, 0);
	}

	public void SetFpsOn()
	{
		isFpsOn = true;
		PlayerPrefs.SetString (FPS_PREFERENCE, bool.TrueString);
	}

	public void SetFpsOff()
	{
		isFpsOn = false;
		PlayerPrefs.SetString (FPS_PREFERENCE, bool.FalseString);
	}

	public bool IsFpsOn()
	{
		// Unlike isSoundOn and isMusicOn, this rereads storage and refreshes the field on every
		// call.
		isFpsOn = bool.Parse (PlayerPrefs.GetString (FPS_PREFERENCE, bool.FalseString));
		return isFpsOn;
	}

	public void SetStationRewardToBeClaimed()
	{
		PlayerPrefs.SetString (CLAIMED_STATION_REWARD, bool.FalseString);
	}

	public void ClaimStationReward()
	{
		PlayerPrefs.SetString (CLAIMED_STATION_REWARD, bool.TrueString);
	}

	public bool IsStationRewardClaimed()
	{
		// An unset flag reads as claimed, so no reward is pending until
		// SetStationRewardToBeClaimed runs.
		return bool.Parse (PlayerPrefs.GetString (CLAIMED_STATION_REWARD, bool.TrueString));
	}

	public int GetGameRateState()
	{
		return PlayerPrefs.GetInt (GAME_RATED, 0);
	}
		
	public void SetGameRateState(int state)
	{
		PlayerPrefs.SetInt (GAME_RATED, state);
	}

	public void SetAdsRemoved()
	{
		// AdManager is told before the flag is stored.
		AdManager.instance.SetAdsRemoved ();
		PlayerPrefs.SetString (ADS_REMOVED, bool.TrueString);
	}

	public bool IsAdsRemoved()
	{
		return bool.Parse (PlayerPrefs.GetString (ADS_REMOVED, bool.FalseString));
	}

	public void MissionAttempted(int stationIndex, int missionIndex)
	{
		// This reads, increments and writes back. For example, station 3 mission 2 goes from 0 to
		// 1 under prefix "-3-2".
		int attemptCount = GetMissionAttempts (stationIndex, missionIndex) + 1;
		PlayerPrefs.SetInt (MISSION_ATTEMPTS + "-" + stationIndex + "-" + missionIndex, 
			attemptCount);
	}

	public int GetMissionAttempts(int stationIndex, int missionIndex)
	{
		return PlayerPrefs.GetInt (MISSION_ATTEMPTS + "-" + stationIndex + "-" + missionIndex, 0);
	}
}
