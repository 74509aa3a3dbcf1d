// Stand-in for the IronSource ad service: a rewarded video is available unless a test clears the flag,
// and showing one only logs it.
using UnityEngine;

public class IronSource
{
	public static bool rewardedVideoAvailable = true;
	public static readonly IronSource Agent = new IronSource ( );
	public bool isRewardedVideoAvailable ( ) => rewardedVideoAvailable;
	public void showRewardedVideo ( ) => Debug.Log ("Rewarded video shown");
}
