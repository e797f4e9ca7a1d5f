/*
 * Grants a one-time gift flag when the player likes a Facebook page. If the flag is not yet saved,
 * Start opens the login dialog. After a 300-second countdown, Update requests the player's likes
 * of the page. A non-empty result saves the flag, an empty one restarts the countdown, and a
 * cancel or a failed request disables the component.
 */
using UnityEngine;

public class FacebookVerifier : MonoBehaviour
{
	private FacebookConnector fbConnector;
	private bool requested;
	private int requestID;
	private float verifyAgainTime = 300f;
	
	void Start()
	{
		fbConnector = FacebookConnector.GetInstance();
		requested = false;
		// Once the flag is saved, later runs start disabled, so Update never runs.
		enabled = !PlayerPrefs.HasKey("facebook_unlock_gift");
		if(enabled)
			FBLoginDialog();
	}
	
	public void FBLoginDialog()
	{
		fbConnector.LogInDialog();
	}
	
	void Update()
	{
		if(!requested && verifyAgainTime == 0)
		{
			requestID = fbConnector.GetGraphRequest("me/likes/YOUR_FACEBOOK_PAGE_ID");
			if (requestID > 0)
			{
				requested = true;
			}
			else if(requestID == -2) //que dizer request canceled no firstpasss
			{
				Debug.Log("facebook login canceled!");
				enabled = false;
				return;
			}
		}
		
		if(requested && fbConnector.DidRequestCompleted(requestID))
		{
			if (fbConnector.GetRequestCompletedStatus(requestID) == TapjoyCompletedStatus.SUCCESSFUL)
			{
				if(fbConnector.GetRequestResponseTotalItems(requestID) > 0)
				{
					PlayerPrefs.SetInt("facebook_unlock_gift", 1);
				}
				else
				{
					Debug.Log("usuario nao curte a pagina!");
					verifyAgainTime = 300f;
					requested = false;
				}
			}
			else
			{
				Debug.Log("GetRequestCompletedStatus: " + fbConnector.GetRequestCompletedStatus(requestID));
				Debug.Log(fbConnector.GetRequestResponseError(requestID));
				enabled = false;
			}
		}
		
		if(verifyAgainTime > 0)
		{
			verifyAgainTime-= Time.deltaTime;
			if(verifyAgainTime < 0)
				verifyAgainTime = 0;
		}
	}
}
