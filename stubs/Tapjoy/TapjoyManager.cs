// Stand-in for the Tapjoy offer-wall plug-in. The point balance starts at 0: nothing paid, no offer
// completed. A request is answered on the next UpdateRequestedResponses, with its flag set in the
// result, or in the failed flags when it cannot be done (spending more than the balance). The offer
// wall, the featured app and the banner ad are printed, not shown.
using System.Collections.Generic;
using UnityEngine;

public static class TapjoyResponseCode
{
	public const int FEATURED_APP = 1;
	public const int DISPLAY_AD = 2;
	public const int TAP_POINTS = 4;
	public const int SPEND_TAP_POINTS = 8;
	public const int AWARD_TAP_POINTS = 16;
}

public enum TapjoyCompletedStatus { SUCCESSFUL, FAILED }

public class TapjoyManager
{
	static TapjoyManager instance;
	// The user's points, kept by the offer-wall service for this device.
	static int balance;
	readonly List<KeyValuePair<int, int>> pending = new List<KeyValuePair<int, int>>();
	int failed;
	bool logging;
	bool featuredReady;

	public static TapjoyManager GetInstance()
	{
		if (instance == null) instance = new TapjoyManager();
		return instance;
	}

	void Log(string s) { if (logging) Debug.Log("Tapjoy: " + s); }
	public void EnableLogging(bool on) { logging = on; }

	public void RequestGetTapPoints() { pending.Add(new KeyValuePair<int, int>(TapjoyResponseCode.TAP_POINTS, 0)); }
	public void RequestGetFeaturedApp() { pending.Add(new KeyValuePair<int, int>(TapjoyResponseCode.FEATURED_APP, 0)); }
	public void RequestDisplayAd() { pending.Add(new KeyValuePair<int, int>(TapjoyResponseCode.DISPLAY_AD, 0)); }
	public void RequestSpendTapPoints(int points) { pending.Add(new KeyValuePair<int, int>(TapjoyResponseCode.SPEND_TAP_POINTS, points)); }
	public void RequestAwardTapPoints(int points) { pending.Add(new KeyValuePair<int, int>(TapjoyResponseCode.AWARD_TAP_POINTS, points)); }

	// Answers the requests made since the last call; returns their flags.
	public int UpdateRequestedResponses()
	{
		int done = 0;
		failed = 0;
		foreach (KeyValuePair<int, int> r in pending)
		{
			if (r.Key == TapjoyResponseCode.SPEND_TAP_POINTS)
			{
				if (r.Value > balance || r.Value < 0) { failed |= r.Key; Log("spend of " + r.Value + " refused, balance " + balance); continue; }
				balance -= r.Value;
			}
			else if (r.Key == TapjoyResponseCode.AWARD_TAP_POINTS) balance += r.Value;
			else if (r.Key == TapjoyResponseCode.FEATURED_APP) featuredReady = true;
			done |= r.Key;
			Log("response " + r.Key + ", balance " + balance);
		}
		pending.Clear();
		return done;
	}

	public bool DidRequestFailed(int code) { return (failed & code) != 0; }
	public int GetTotalTapPoints() { return balance; }

	public void ShowOffers() { Debug.Log("Tapjoy: showing the offer wall"); }
	// Shows the featured app when one was received; a shown one is used up.
	public bool ShowFeaturedAppFullScreen()
	{
		if (!featuredReady) return false;
		featuredReady = false;
		Debug.Log("Tapjoy: showing the featured app");
		return true;
	}
	public void ShowBannerAd(int x, int y) { Debug.Log("Tapjoy: showing a banner ad at " + x + "," + y); }
}
