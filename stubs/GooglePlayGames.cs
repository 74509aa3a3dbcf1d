// Stand-in for the Google Play Games plug-in (a sign-in service): configuring and activating it only log;
// the sign-in itself is UnityEngine.Social's.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build ( ) => new PlayGamesClientConfiguration ( );
		}
	}
}

namespace GooglePlayGames
{
	public static class PlayGamesPlatform
	{
		public static void InitializeInstance ( BasicApi.PlayGamesClientConfiguration configuration ) => Debug.Log ("Play Games initialized");
		public static void Activate ( ) => Debug.Log ("Play Games activated");
	}
}
