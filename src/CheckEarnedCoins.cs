/*
 * Polls Tapjoy for offer-wall points, spends the whole balance and credits it as coins. While no
 * balance is known, Update waits for a point total and asks again every 50 seconds. Once the total
 * is positive, it requests spending all of it. When the spend response arrives, it adds the amount
 * to MainScript.grana, saves it, shows a message panel and zeroes the balance.
 */
using UnityEngine;

public class CheckEarnedCoins : MonoBehaviour
{
	private TapjoyManager manager;
	private bool requestedGetPoints, requestedSpentPoints;
	private float elapsedTime;
	private int userBalance;
	public SpriteText earnedMsg;
	public UIPanelManager panelManager;

	public void Start()
	{
		manager = TapjoyManager.GetInstance();
		
		TapjoyManager.GetInstance().EnableLogging(true);
		TapjoyManager.GetInstance().RequestGetTapPoints();
		requestedGetPoints = true;
		TapjoyManager.GetInstance().RequestGetFeaturedApp();
	}
	
	public void Update()
	{
		// Read once per frame; the returned flags are tested with the same values that are passed
		// to DidRequestFailed.
		int responses = TapjoyManager.GetInstance().UpdateRequestedResponses();
		
		if (userBalance > 0) {
			if (requestedSpentPoints) {
				if ((responses & TapjoyResponseCode.SPEND_TAP_POINTS) != 0) {
					requestedSpentPoints = false;
					elapsedTime = 0;  
					MainScript.grana += userBalance;
					Debug.Log ("Earned Coins: " + userBalance);
					earnedMsg.Text = "CONGRATULATIONS! YOU\nEARNED " + userBalance + " COINS!";
					panelManager.BringIn ("EARNED COINS");
					userBalance = 0;
					// Saved immediately, so the credited coins persist in PlayerPrefs.
					PlayerPrefs.SetInt ("grana", MainScript.grana);
						
				} else if (TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.SPEND_TAP_POINTS) )
				{
					Debug.Log("An error ocurred in the network connection.\nPlease try again later");
					// The balance is still positive, so the next frame issues a new spend request.
					requestedSpentPoints = false;
				}
			} else
			{
				TapjoyManager.GetInstance().RequestSpendTapPoints(userBalance);
				requestedSpentPoints = true;
			}
		} else
		{
			if(requestedGetPoints)
			{
				if( (responses & TapjoyResponseCode.TAP_POINTS) != 0)
				{
					userBalance = TapjoyManager.GetInstance().GetTotalTapPoints() ;
					requestedGetPoints = false;
					elapsedTime = 0;
					Debug.Log("User balance: " + userBalance);
				} else if( TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.TAP_POINTS) )
				{
					elapsedTime = 0;
				}
			}
			
			elapsedTime += Time.deltaTime;
			if(elapsedTime > 50.0f)
			{
				TapjoyManager.GetInstance().RequestGetTapPoints();
				requestedGetPoints = true;
				elapsedTime = 0;
				if(TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.FEATURED_APP) )
				{
					TapjoyManager.GetInstance().RequestGetFeaturedApp();
				}
			}
		}
	}
}
