/*
 * Listens, while enabled, to FuelScreen's and Passenger's events: it adds bought fuel to the Fuel
 * pref, capped at 5, counts run-over passengers in RashDrive and asks GPGSManager for
 * achievements; manager points at the last awoken instance.
 */
using UnityEngine;

public class GameControl : MonoBehaviour
{
	public static GameControl manager;
	public bool CanPlay;
	public static bool canOpenDoor = true;
	void Awake ( )
	{
		manager = this;
		// Host.Unload does not reset this static, so each Awake sets it back to true for the new
		// scene.
		canOpenDoor = true;
	}
	void OnEnable ( )
	{
		FuelScreen.SetFuel += AddFuel;
		Passenger.OnKillPassenger += CountRashDrive;
		Passenger.OnStartMission += OnMission;
	}
	void OnDisable ( )
	{
		FuelScreen.SetFuel -= AddFuel;
		Passenger.OnKillPassenger -= CountRashDrive;
		Passenger.OnStartMission -= OnMission;
	}
	/// <summary>
	/// The tank holds 5 gallons; fuel beyond that is lost.
	/// </summary>
	void AddFuel ( float gallons )
	{
		PlayerPrefs.SetFloat ("Fuel", System.Math.Min (PlayerPrefs.GetFloat ("Fuel") + gallons, 5f));
	}
	void CountRashDrive ( )
	{
		PlayerPrefs.SetInt ("RashDrive", PlayerPrefs.GetInt ("RashDrive") + 1);
		GPGSManager.Instance.RashDriverAchievmentCompleted ( );
	}
	void OnMission ( bool started )
	{
		// A passenger set down ends the mission.
		if ( !started )
		{
			GPGSManager.Instance.CheckMoneyAchievement ( );
		}
	}
}
