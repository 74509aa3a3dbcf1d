/*
 * Drives the scene as the console start does: Play reloads it from saved prefs and runs input
 * lines through Scene.Do, returning everything written to the console, while More goes on in the
 * scene already loaded. The tests then read PlayerPrefs, objects found by name and the scores and
 * achievements that Social recorded; a second Play inside one test starts a fresh scene.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, as Unity's is: one scene, one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class JobTests
{
	/// <summary>
	/// Loads the start's scene from a saved game ("Key=value ...") and plays the lines, or with no save plays them
	/// on; returns what was logged.
	/// </summary>
	static string Play ( string save, params string [ ] lines )
	{
		var log = new StringWriter ( );
		// Debug.Log and AudioSource.Play write through Console, so logged sounds, ads and sign-ins
		// land in this writer; each call sets a new one, so a log holds only that call's output.
		Console.SetOut (log);
		// A null save keeps the current scene; an empty save reloads with no prefs, since
		// splitting "" gives no pairs.
		if ( save != null ) Scene.Load (save.Split (' ', StringSplitOptions.RemoveEmptyEntries));
		foreach ( string line in lines ) Scene.Do (line);
		return log.ToString ( );
	}
	static string More ( params string [ ] lines ) => Play (null, lines);
	static float Pref ( string key ) => PlayerPrefs.GetFloat (key);
	/// <summary>
	/// activeSelf is the object's own flag, so a child of a hidden panel can read true while
	/// nothing shows it.
	/// </summary>
	static bool Active ( string name ) => Scene.Find (name).activeSelf;
	static string Text ( string name ) => Scene.Find (name).GetComponent<Text> ( ).text;
	static Vector3 Door => Scene.Find ("Door").transform.localPosition;
	/// <summary>
	/// FindObjectOfType searches live objects only, so this is null once the Passenger component is
	/// destroyed.
	/// </summary>
	static Passenger Rider => UnityEngine.Object.FindObjectOfType<Passenger> ( );

	[Fact]
	public void FuelScreenOpensWithPricesWarningAndMarkersThenResetsOnClose ( )
	{
		// With 30 money the 50 tank is out of reach and the 25 one affordable, and 0 fuel brings
		// up the warning.
		Play ("Money=30 Fuel=0", "FuelScreen.SetActive true");
		Assert.Equal (("$ 50", "$ 25"), (Text ("FullTankValueText"), Text ("5GallonValueText")));
		Assert.True (Active ("Warning"));
		Assert.True (Active ("FullTankNotEnoughMoney") && !Active ("FullTankValueBG"));
		Assert.True (!Active ("5GallonNotEnoughMoney") && Active ("5GallonValueBG"));
		Assert.True (Active ("1Gallon") && !Active ("RateUs"));
		Scene.Do ("FuelScreen.SetActive false");
		Assert.True (!Active ("Warning") && !Active ("FullTankNotEnoughMoney") && Active ("FullTankValueBG"));
	}

	[Fact]
	public void WithoutARewardedAdRateUsTakesTheGallonsPlace ( )
	{
		Play ("Fuel=1");
		// Set after loading, because Unload sets the flag back to true.
		IronSource.rewardedVideoAvailable = false;
		string log = More ("FuelScreen.SetActive true", "FuelScreen.OnBuy1Gallon");
		Assert.True (!Active ("1Gallon") && Active ("RateUs"));
		Assert.DoesNotContain ("Rewarded video shown", log);
		Assert.Equal (1, Pref ("Fuel"));
	}

	[Fact]
	public void BuyingAFullTankPaysFillsUpdatesTheHudAndReportsMoney ( )
	{
		// 100 less 50 leaves 50 money, and 0 plus 5 gallons is 5, inside GameControl's cap.
		Play ("Money=100 Fuel=0", "FuelScreen.SetActive true", "FuelScreen.OnBuyFullTank");
		Assert.Equal ((50f, 5f), (Pref ("Money"), Pref ("Fuel")));
		Assert.Equal (("$ 50", "5"), (Text ("MoneyText"), Text ("FuelText")));
		Assert.False (Active ("Warning"));
		Assert.True (Active ("PurchaseSuccess"));
		Assert.Equal ("You recieved 5 gallons of fuel", Text ("PurchaseText"));
		Assert.Equal (50, Social.scores [ "YOUR_LEADERBOARD_ID" ]);
	}

	[Fact]
	public void BuyingHalfATankAddsTwoAndAHalfGallonsAtItsPrice ( )
	{
		Play ("Money=100 Fuel=1", "FuelScreen.SetActive true", "FuelScreen.OnBuy5Gallon");
		Assert.Equal ((75f, 3.5f), (Pref ("Money"), Pref ("Fuel")));
		Assert.Equal ("You recieved 2.5 gallons of fuel", Text ("PurchaseText"));
	}

	[Fact]
	public void PurchasesAreRefusedAboveFourGallonsOrWithoutMoneyAndTheTankStopsAtFive ( )
	{
		// 4.5 gallons is refused with the pop-up and no charge; further on, 20 money cannot pay
		// 25; and 4 plus 5 is cut to 5 by GameControl.AddFuel, still at the full price.
		Play ("Money=100 Fuel=4.5", "FuelScreen.SetActive true", "FuelScreen.OnBuyFullTank");
		Assert.True (Active ("FuelPopUp"));
		Assert.Equal ("You have got enough fuel.", Text ("FuelPopUpMessage"));
		Assert.Equal (100, Pref ("Money"));

		Play ("Money=20 Fuel=0", "FuelScreen.SetActive true", "FuelScreen.OnBuy5Gallon");
		Assert.Equal ((20f, 0f), (Pref ("Money"), Pref ("Fuel")));
		Assert.False (Active ("PurchaseSuccess"));

		Play ("Money=100 Fuel=4", "FuelScreen.SetActive true", "FuelScreen.OnBuyFullTank");
		Assert.Equal ((50f, 5f), (Pref ("Money"), Pref ("Fuel")));
	}

	[Fact]
	public void AGallonForARewardedAd ( )
	{
		string log = Play ("Fuel=0", "FuelScreen.SetActive true", "FuelScreen.OnBuy1Gallon");
		Assert.Contains ("Rewarded video shown", log);
		Assert.Equal (1, Pref ("Fuel"));
		Assert.Equal ("You recieved 1 gallons of fuel", Text ("PurchaseText"));
	}

	[Fact]
	public void ClosingIsHeldAtNoFuelAndResumesPlayOnlyWhereFuelHadRunOut ( )
	{
		Play ("Money=100 Fuel=0", "FuelScreen.SetActive true", "FuelScreen.OnCloseButton");
		Assert.True (Active ("FuelScreen"));
		More ("FuelScreen.OnBuyFullTank", "FuelScreen.OnCloseButton");
		Assert.False (Active ("FuelScreen"));
		Assert.True (GameControl.manager.CanPlay);

		Play ("Fuel=1", "FuelScreen.SetActive true", "FuelScreen.OnCloseButton");
		Assert.False (Active ("FuelScreen"));
		Assert.False (GameControl.manager.CanPlay);
	}

	[Fact]
	public void RatingUsOpensTheStorePageAndGivesFiveGallons ( )
	{
		string log = Play ("Fuel=0", "FuelScreen.SetActive true", "FuelScreen.OnRateUsClick");
		Assert.Contains ("Open URL market://details?id=", log);
		Assert.Equal (5, Pref ("Fuel"));
		Assert.True (Active ("PurchaseSuccess"));
	}

	[Fact]
	public void FillingTheTankShowsThePopUpWithItsSoundsAndTheFullFuelSound ( )
	{
		string log = Play ("Fuel=2", "FuelScreen.SetActive true", "FuelScreen.SetFuelFull");
		Assert.Equal (5, Pref ("Fuel"));
		Assert.Equal ("Your fuel tank is full.", Text ("FuelPopUpMessage"));
		Assert.Contains ("Sound: FullFuelSound", log);
		Assert.Contains ("Sound: FuelPopUpOpenSound", log);
		Assert.Contains ("Sound: FuelPopUpCloseSound", More ("FuelPopUp.SetActive false"));
	}

	[Fact]
	public void GodRaysTurnOnlyWhileTheSuccessPanelShows ( )
	{
		// eulerAngles gives 0 to 360, so a turn the other way would read near 315, not -45; the
		// values are compared rounded to 2, then 1, decimal places.
		Play ("Money=100 Fuel=0", "FuelScreen.SetActive true", "wait 1");
		Assert.Equal (0, Scene.Find ("GodRays").transform.eulerAngles.z, 2);
		More ("FuelScreen.OnBuyFullTank", "wait 1");
		Assert.Equal (45, Scene.Find ("GodRays").transform.eulerAngles.z, 1);
	}

	[Fact]
	public void TheTutorialStepsThroughAndThenGivesBackGameplay ( )
	{
		// Play ("") loads with Tutorial unset, so the tutorial shows; each UpdateTutorial moves
		// one step on, and the call after Step3 ends it.
		Play ("", "Tutorial.UpdateTutorial");
		Assert.False (Active ("Controls"));
		Assert.True (!Active ("Step1") && Active ("Step2"));
		More ("Tutorial.PreviousTutorial");
		Assert.True (Active ("Step1") && !Active ("Step2"));
		More ("Tutorial.UpdateTutorial", "Tutorial.UpdateTutorial", "Tutorial.UpdateTutorial");
		Assert.True (Active ("Controls") && !Active ("Tutorial"));
		Assert.Equal (1, Pref ("Tutorial"));
		Assert.True (Social.achievements.ContainsKey ("YOUR_ACHIEVEMENT_ID_TUTORIAL"));

		Play ("Tutorial=1");
		Assert.True (Active ("Controls") && !Active ("Tutorial"));
	}

	[Fact]
	public void PlayGamesSignsInAtStartAndShowsItsUiOrSignsIn ( )
	{
		Assert.Contains ("Login True", Play (""));
		Assert.Contains ("Leaderboard", More ("GPGSManager.ShowLeaderboard"));
		// Clearing authenticated after loading leaves the player signed out, since GPGSManager
		// signs in while the scene loads.
		Social.localUser.authenticated = false;
		string log = More ("GPGSManager.ShowAchievement");
		Assert.DoesNotContain ("Achievements", log);
		Assert.Contains ("Login True", log);
	}

	[Fact]
	public void NothingIsReportedWhileSignedOut ( )
	{
		Play ("Money=100 Fuel=0 Tutorial=1 RashDrive=5");
		Social.localUser.authenticated = false;
		More ("GPGSManager.AddToLeaderBorad 100", "GPGSManager.CheckMoneyAchievement", "GPGSManager.TutorialCompleted", "GPGSManager.RashDriverAchievmentCompleted");
		Assert.Empty (Social.scores);
		Assert.Empty (Social.achievements);
	}

	[Fact]
	public void ScoresAreWholeMoneyAndOnlyTheHighestMoneyTierIsReported ( )
	{
		// ReportScore takes a long, so 149.9 arrives as 149.
		Play ("Money=600", "GPGSManager.AddToLeaderBorad 149.9", "GPGSManager.CheckMoneyAchievement");
		Assert.Equal (149, Social.scores [ "YOUR_LEADERBOARD_ID" ]);
		Assert.Equal (new [ ] { "YOUR_ACHIEVEMENT_ID_SUPER_RICH_DRIVER" }, Social.achievements.Keys);

		Play ("Money=9.5", "GPGSManager.CheckMoneyAchievement");
		Assert.Equal (new [ ] { "YOUR_ACHIEVEMENT_ID_FIRST_MISSION" }, Social.achievements.Keys);
	}

	[Fact]
	public void TheRashDriverAchievementComesAtExactlyFive ( )
	{
		Play ("RashDrive=5", "GPGSManager.RashDriverAchievmentCompleted");
		Assert.True (Social.achievements.ContainsKey ("YOUR_ACHIEVEMENT_ID_RASH_DRIVER"));
		Play ("RashDrive=6", "GPGSManager.RashDriverAchievmentCompleted");
		Assert.Empty (Social.achievements);
	}

	[Fact]
	public void APassengerBoardsRidesWithTheCarAndGetsOut ( )
	{
		// wait 6 runs 300 frames; the passenger starts 6 ahead of the car and walks to the handle
		// at (1.5, 0, 0).
		Play ("", "wait 6");
		Assert.Equal (PlayerCarStatus.Sit, Rider.passengerCarStatus);
		Assert.True (GameControl.canOpenDoor);
		Assert.Equal (-1, Door.z, 0.1);
		Assert.Empty (Social.achievements);
		// 8 a second for 50 frames moves the car 8 along z, and the seated passenger moves with
		// it.
		More ("Car.velocity 0,0,8", "wait 1", "Car.velocity 0,0,0");
		Assert.Equal (8, Rider.transform.position.z, 1);
		More ("Passenger.getOut true", "wait 1");
		Assert.True (Door.z < -1.5);
		More ("wait 2");
		Assert.True (Door.z > -1);
		Assert.Equal (PlayerCarStatus.Idle, Rider.passengerCarStatus);
		Assert.Null (Rider.transform.parent);
		Assert.True (Social.achievements.ContainsKey ("YOUR_ACHIEVEMENT_ID_FIRST_MISSION"));
		// Find returning null shows the passenger object was destroyed within those 10 seconds.
		More ("wait 10");
		Assert.Null (Scene.Find ("Passenger"));

		// The door opens along its own axis, whichever way the car faces.
		Play ("", "Car.Rotate 0,180,0", "Passenger.SetDestination -1.5,0,0", "wait 6");
		Assert.Equal (-1, Door.z, 0.1);
	}

	[Fact]
	public void APassengerDoesNotBoardWhilePlayIsOn ( )
	{
		Play ("", "GameControl.CanPlay true", "wait 6");
		Assert.Equal (PlayerCarStatus.Idle, Rider.passengerCarStatus);
		Assert.Null (Rider.transform.parent);
	}

	[Fact]
	public void APassengerHitFasterThanFiveIsRunOverAndCounted ( )
	{
		// At 8 a second the car reaches the passenger (the 0.8 and 0.5 spheres touch within 1.3)
		// inside the second; the count goes from 4 to 5, and GameControl then asks GPGSManager for
		// the achievement.
		string log = Play ("RashDrive=4", "Car.velocity 0,0,8", "wait 1");
		Assert.Null (Rider);
		Assert.Equal (5, Pref ("RashDrive"));
		Assert.True (Social.achievements.ContainsKey ("YOUR_ACHIEVEMENT_ID_RASH_DRIVER"));
		Assert.Matches ("Sound: Passenger (Scream|Thud)", log);
		Assert.False (Scene.Find ("Body1").GetComponent<Rigidbody> ( ).isKinematic);
		Assert.True (Scene.Find ("Body2").GetComponent<Collider> ( ).enabled);
		More ("wait 10");
		Assert.Null (Scene.Find ("Passenger"));

		Play ("", "Car.velocity 0,0,5", "wait 1");
		Assert.NotNull (Rider);
		Assert.Equal (0, Pref ("RashDrive"));
	}
}
