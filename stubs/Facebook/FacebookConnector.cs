// Stand-in for the Facebook plug-in, a sign-in service: the login dialog succeeds at once, and a
// graph request completes SUCCESSFUL with no items, as for a page the user does not like.
using System.Collections.Generic;
using UnityEngine;

public class FacebookConnector
{
	static FacebookConnector instance;
	// Whether the user likes the page; only the tests change it.
	static bool liked;
	bool loggedIn;
	int lastRequest;
	readonly Dictionary<int, int> items = new Dictionary<int, int>();

	public static FacebookConnector GetInstance()
	{
		if (instance == null) instance = new FacebookConnector();
		return instance;
	}

	public void LogInDialog()
	{
		loggedIn = true;
		Debug.Log("Facebook: logged in");
	}

	// A request id above 0, or -2 when the user is not logged in (the login was cancelled).
	public int GetGraphRequest(string path)
	{
		if (!loggedIn) return -2;
		lastRequest++;
		items[lastRequest] = liked && path.StartsWith("me/likes/") ? 1 : 0;
		return lastRequest;
	}

	public bool DidRequestCompleted(int id) { return items.ContainsKey(id); }
	public TapjoyCompletedStatus GetRequestCompletedStatus(int id) { return items.ContainsKey(id) ? TapjoyCompletedStatus.SUCCESSFUL : TapjoyCompletedStatus.FAILED; }
	public int GetRequestResponseTotalItems(int id) { int n; return items.TryGetValue(id, out n) ? n : 0; }
	public string GetRequestResponseError(int id) { return items.ContainsKey(id) ? "" : "no such request"; }
}
