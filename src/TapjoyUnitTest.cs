using UnityEngine;

/// <summary>
/// Test screen that fires Tapjoy requests from buttons and polls for their responses each frame,
/// showing the outcome in one label.
/// </summary>
public class TapjoyUnitTest : MonoBehaviour {
	
	// query flags
	private bool queryFeaturedApp	= false;
	private bool queryDisplayAd		= false;
	private bool queryTapPoints		= false;
	private bool	querySpendPoints	= false;
	private bool	queryAwardPoints	= false;
	
	/// <summary>
	/// Shared by every request, so it shows whichever response or failure arrived last.
	/// </summary>
	private string	tapPointsLabel	= string.Empty;
		
	private string showOffers		= "show offers";
	private string featuredApp		= "show featured app";
	private string displayAd		= "display ad";
	private string getPoints		= "get tap points";
	private string spendPoints		= "spend points";
	private string awardPoints		= "award points";
	
	void Start()
	{
		// Tell Tapjoy to print to the debug console for troubleshooting
		TapjoyManager.GetInstance().EnableLogging(true);
	}
	
	public void ShowOffers()
	{
		TapjoyManager.GetInstance().ShowOffers();
	}
	
	private void FeaturedApp()
	{
		// Tell TapjoyManager to send a request to get our featured app
		TapjoyManager.GetInstance().RequestGetFeaturedApp();
		
		// We've got to this point because we pressed the featured app button; let's 
		// say that this is what was expected
		queryFeaturedApp = true;
	}
	
	private void DisplayAd()
	{
		// Tell TapjoyManager to send a request for advertisements
		TapjoyManager.GetInstance().RequestDisplayAd();
		
		// We've got to this point because we pressed the Display Ad button; let's 
		// say that this is what was expected
		queryDisplayAd = true;
	}
	
	private void GetPoints()
	{
		// Send a request to get the total TapPoint count
		TapjoyManager.GetInstance().RequestGetTapPoints();
		
		// We've got to this point because we pressed the tap points button
		// Flag that we expect a respond on the query tap points
		queryTapPoints = true;
	}
	
	private void SpendPoints()
	{
		// send a request to spend tap points
		TapjoyManager.GetInstance().RequestSpendTapPoints(10);
		
		// flag that we expect a response for the query spend points
		querySpendPoints = true;
	}
	
	private void AwardPoints()
	{
		// send a request to award tap points
		TapjoyManager.GetInstance().RequestAwardTapPoints(10);
		
		// flag that we expect a response for the query award points
		queryAwardPoints = true;
	}
	
	/// <summary>
	/// Buttons stack downward; each step adds the text height plus a 5 pixel gap, so the first
	/// button sits at 25 + 20 + 5 = 50.
	/// </summary>
	void OnGUI()
	{
		// this paddings aren't font size independent
		int currHeight = 25;
		int currTextHeight = 20;
		int currWidth = 100;
		int objVerSep = 5;
		
		GUI.Label(new Rect(15, currHeight, 200, currTextHeight), tapPointsLabel);
		currHeight += currTextHeight + objVerSep;
		if (GUI.Button(new Rect(15, currHeight, currWidth, currTextHeight), showOffers))
		{
			ShowOffers();
		}
		currHeight += currTextHeight + objVerSep;
		if (GUI.Button(new Rect(15, currHeight, currWidth, currTextHeight), featuredApp))
		{
			FeaturedApp();
		}
		currHeight += currTextHeight + objVerSep;
		if (GUI.Button(new Rect(15, currHeight, currWidth, currTextHeight), getPoints))
		{
			GetPoints();
		}
		currHeight += currTextHeight + objVerSep;
		if (GUI.Button(new Rect(15, currHeight, currWidth, currTextHeight), spendPoints))
		{
			SpendPoints();
		}
		currHeight += currTextHeight + objVerSep;
		if (GUI.Button(new Rect(15, currHeight, currWidth, currTextHeight), awardPoints))
		{
			AwardPoints();
		}		
		currHeight += currTextHeight + objVerSep;
		if (GUI.Button(new Rect(15, currHeight, currWidth, currTextHeight), displayAd))
		{
			// Changing currHeight here or after the last button moves nothing, since no control is
			// drawn below it.
			currHeight += currTextHeight + objVerSep;
			DisplayAd();
		}
		
		currHeight += currTextHeight + objVerSep;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		// Update the TapjoyManager to get the friendly responses
		// for the calls we made
		int responses = TapjoyManager.GetInstance().UpdateRequestedResponses();
		
		// Let's check on our responses.
		if (queryFeaturedApp)
		{
			if ((responses & TapjoyResponseCode.FEATURED_APP) != 0)
			{
				// We're expecting a featured app. Let's ask the TapjoyManager to show a featured app.
				
				Debug.Log("QUERY FEATURED APP: ");
				TapjoyManager.GetInstance().ShowFeaturedAppFullScreen();
				
				// Cleared only on success; on failure the flag stays set, so a later success is
				// still picked up and the error text is rewritten every frame until then.
				queryFeaturedApp = false;
			}
			else if (TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.FEATURED_APP))
			{
				tapPointsLabel = "An error ocurred in the network connection." + "\n" +
								  "Please try again later";
			}	
		}
		
		if (queryDisplayAd)
		{
			if ((responses & TapjoyResponseCode.DISPLAY_AD) != 0)
			{
				// Since we're expecting advertisements, it's safe to display them.
				// Pass in the x and y positions.
				TapjoyManager.GetInstance().ShowBannerAd(0, 0);
				queryDisplayAd = false;
			}
			else if (TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.DISPLAY_AD))
			{
				// Ad failures also land in the points label, since there is only one label.
				tapPointsLabel = "An error ocurred in the network connection." + "\n" +
								  "Please try again later";
			}
		}
		
		if (queryTapPoints)
		{
			if ((responses & TapjoyResponseCode.TAP_POINTS) != 0)
			{	
				// Display the total tap points
				tapPointsLabel = "Total TapPoints: " + TapjoyManager.GetInstance().GetTotalTapPoints().ToString();
				
				queryTapPoints = false;
			}
			else if (TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.TAP_POINTS))
			{
				tapPointsLabel = "An error ocurred in the network connection." + "\n" +
								  "Please try again later";
			}
		}
		
		if (querySpendPoints)
		{
			if ((responses & TapjoyResponseCode.SPEND_TAP_POINTS) != 0)
			{
				// Display the total tap points
				tapPointsLabel = "Total TapPoints: " + TapjoyManager.GetInstance().GetTotalTapPoints().ToString();
				
				querySpendPoints = false;
			}
			else if (TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.SPEND_TAP_POINTS))
			{
				tapPointsLabel = "An error ocurred in the network connection." + "\n" +
								  "Please try again later";
			}
					
		}
		
		if (queryAwardPoints)
		{
			if ((responses & TapjoyResponseCode.AWARD_TAP_POINTS) != 0)
			{
				// Spending and awarding both end by showing the total reported by the manager
				// rather than the 10-point change.
				tapPointsLabel = "Total TapPoints: " + TapjoyManager.GetInstance().GetTotalTapPoints().ToString();
				
				queryAwardPoints = false;
			}
			else if (TapjoyManager.GetInstance().DidRequestFailed(TapjoyResponseCode.AWARD_TAP_POINTS))
			{
				tapPointsLabel = "An error ocurred in the network connection." + "\n" +
								  "Please try again later";
			}
			
		}
	}
}
