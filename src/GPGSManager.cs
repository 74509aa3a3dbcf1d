/*
 * Wraps Google Play Games sign-in, leaderboard and achievement reporting in one object that is
 * kept across scene loads. Instance finds the object in the scene on first use. Start initializes
 * and activates the platform before the first sign-in attempt. The reporting methods do nothing
 * until the local user is authenticated, and the two UI methods try signing in again instead of
 * opening their screen.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSManager : MonoBehaviour
{
	public static GPGSManager _instance;
	/// <summary>
	/// Looked up with FindObjectOfType the first time and then cached; it stays null if no
	/// GPGSManager is in the scene.
	/// </summary>
	public static GPGSManager Instance { get { if (_instance == null) { _instance = FindObjectOfType<GPGSManager>(); } return _instance; } }
	void Awake ( )
	{
		DontDestroyOnLoad (gameObject);
	}
	// Start is called before the first frame update
	void Start ( )
	{
		// Activate makes Play Games the Social platform, so it must run before the Authenticate
		// call in LogIn.
		PlayGamesPlatform.InitializeInstance (new PlayGamesClientConfiguration.Builder ( ).Build ( ));
		PlayGamesPlatform.Activate ( );
		LogIn ( );
	}
	void LogIn ( )
	{
		// The result is only logged; callers check Social.localUser.authenticated later to learn
		// it.
		Social.localUser.Authenticate ((bool success) => {
			Debug.Log ("Login " + success);
		});
	}
	public void ShowLeaderboard ( )
	{
		if ( Social.localUser.authenticated )
			Social.ShowLeaderboardUI ();
		else
			LogIn ();
	}

	public void ShowAchievement ( )
	{
		if ( Social.localUser.authenticated )
			Social.ShowAchievementsUI ();
		else
			LogIn ();
	}
	public void AddToLeaderBorad ( float money )
	{
		if ( Social.localUser.authenticated )
		{
			// The cast drops the fraction, so a balance of 12.9 posts a score of 12.
			Social.ReportScore ((long)money, "YOUR_LEADERBOARD_ID", (bool success) =>
			{
				if ( success )
				{
					Debug.Log ("Update Money Success " + money);
				}
				else
				{
					Debug.Log ("Update Money Fail");
				}
			});
		}
	}
	public void CheckMoneyAchievement ( )
	{
		if ( Social.localUser.authenticated )
		{
			// Only the highest tier reached is reported: 600 money reports the 500 tier alone and
			// not 100, 50 or 10. Below 10, the first-mission achievement is reported.
			if ( PlayerPrefs.GetFloat ("Money") >= 5000f )
			{
				// A progress of 100 marks the achievement as fully earned.
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_GOD_OF_DRIVING", 100, (bool success) => {
					Debug.Log ("God of driving Achievemnt completed " + success);
				});
			}
			else if ( PlayerPrefs.GetFloat ("Money") >= 500f )
			{
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_SUPER_RICH_DRIVER", 100, (bool success) => {
					Debug.Log ("Super rich driver Achievemnt completed " + success);
				});
			}
			else if ( PlayerPrefs.GetFloat ("Money") >= 100f )
			{
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_100", 100, (bool success) => {
					Debug.Log ("100 $ Achievemnt completed " + success);
				});
			}
			else if ( PlayerPrefs.GetFloat ("Money") >= 50f )
			{
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_50", 100, (bool success) => {
					Debug.Log ("50 $ Achievemnt completed " + success);
				});
			}
			else if ( PlayerPrefs.GetFloat ("Money") >= 10f )
			{
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_10", 100, (bool success) => {
					Debug.Log ("10 $ Achievemnt completed " + success);
				});
			}
			else
			{
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_FIRST_MISSION", 100, (bool success) => {
					Debug.Log ("First Mission Achievemnt completed " + success);
				});
			}
		}
	}
	public void TutorialCompleted ( )
	{
		// Reports only when the saved tutorial flag equals 1.
		if ( Social.localUser.authenticated )
			if ( PlayerPrefs.GetInt ("Tutorial") == 1 )
			{
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_TUTORIAL", 100, (bool success) => {
					Debug.Log ("Tutorial Achievemnt completed " + success);
				});
			}
	}
	public void RashDriverAchievmentCompleted ( )
	{
		// The saved count must equal exactly 5; any other value, higher ones included, reports
		// nothing.
		if ( Social.localUser.authenticated )
			if ( PlayerPrefs.GetInt ("RashDrive") == 5 )
			{
				Social.ReportProgress ("YOUR_ACHIEVEMENT_ID_RASH_DRIVER", 100, (bool success) => {
					Debug.Log ("Rash driving Achievemnt completed " + success);
				});
			}
	}
}
