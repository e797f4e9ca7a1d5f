using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class OfferWallTests : GameTest
{
	// What only test code may do: set the offer-wall balance, make the Facebook page liked.
	static void Set(Type t, string field, object v) { t.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, v); }
	static string Saved() { return File.ReadAllText(PlayerPrefs.FilePath); }

	static string Press(string button)
	{
		Game.Do("tap " + button);
		Shell.Frame();
		return GUI.Drawn[0];
	}

	[Fact]
	public void TheTestScreenAnswersEachButton()
	{
		Set(typeof(TapjoyManager), "balance", 0);
		Game.Start("TapjoyTest");
		Assert.Equal("Total TapPoints: 0", Press("get tap points"));
		Assert.Equal("An error ocurred in the network connection.\nPlease try again later", Press("spend points"));
		Assert.Equal("Total TapPoints: 10", Press("award points"));
		Assert.Equal("Total TapPoints: 20", Press("award points"));
		Assert.Equal("Total TapPoints: 10", Press("spend points"));

		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { Press("show offers"); Press("show featured app"); Press("display ad"); }
		finally { Console.SetOut(console); }
		foreach (string s in new[] { "showing the offer wall", "showing the featured app", "showing a banner ad" })
			Assert.Contains(s, printed.ToString());

		Game.Do("key Escape");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void PointsAwardedOnTheTestScreenAreCreditedAsCoinsInTheMenu()
	{
		Set(typeof(TapjoyManager), "balance", 0);
		Game.Start("TapjoyTest");
		Press("award points");
		Press("award points");
		Game.Do("load Menu", "wait 0", "wait 0", "wait 0");
		string show = Shell.Show();
		Assert.Contains("panel Panels: EARNED COINS\n", show);
		Assert.Contains("label earnedMsg: CONGRATULATIONS! YOU / EARNED 20 COINS!", show);
		Assert.Contains("coins 20", show);
		Assert.Contains("grana\tint\t20", Saved());
		Assert.Equal(0, TapjoyManager.GetInstance().GetTotalTapPoints());
	}

	[Fact]
	public void WithNoPointsTheMenuAsksAgainEveryFiftySeconds()
	{
		Set(typeof(TapjoyManager), "balance", 0);
		Game.Start("Menu");
		Shell.Run(1);
		Set(typeof(TapjoyManager), "balance", 30);
		Shell.Run(50 / 6f - 1.5f);
		Assert.Equal(0, MainScript.grana);
		Assert.True(Game.RunUntil(() => MainScript.grana == 30, 1));
		Assert.Contains("grana\tint\t30", Saved());
	}

	[Fact]
	public void TheFacebookGiftIsSavedOnceThePageIsLikedAndLaterStartsSkipTheCheck()
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			Game.Start("Menu");
			Assert.Contains("Facebook: logged in", printed.ToString());
			Shell.Run(2 * 300 / 6f + 1);
			Assert.Equal(2, printed.ToString().Split("usuario nao curte a pagina!").Length - 1);
			Assert.False(PlayerPrefs.HasKey("facebook_unlock_gift"));

			Set(typeof(FacebookConnector), "liked", true);
			Assert.True(Game.RunUntil(() => PlayerPrefs.HasKey("facebook_unlock_gift"), 300 / 6f));
			printed.GetStringBuilder().Clear();
			Game.Start("Menu", true);
			Shell.Run(300 / 6f);
			Assert.DoesNotContain("Facebook", printed.ToString());
			Assert.False(((FacebookVerifier)UnityEngine.Object.FindObjectOfType(typeof(FacebookVerifier))).enabled);
		}
		finally
		{
			Console.SetOut(console);
			Set(typeof(FacebookConnector), "liked", false);
		}
	}
}
