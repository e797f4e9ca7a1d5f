using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
	// The garage started with these coins saved and nothing else.
	static void Open(int coins)
	{
		Game.Start("Garage");
		PlayerPrefs.SetInt("grana", coins);
		Game.Start("Garage", true);
	}
	// A drag across the item panel, and a frame for the labels and arrows to follow it.
	static void Swipe(int from, int to)
	{
		Game.Do("hold " + from + " 320", "hold " + to + " 320", "release");
		Shell.Frame();
	}
	static void SwipeLeft() { Swipe(600, 400); }
	static void Shows(params string[] lines)
	{
		string s = Shell.Show();
		foreach (string l in lines) Assert.True(s.Contains(l + "\n"), s);
	}

	[Fact]
	public void StatsFollowTheBrowsedItemAndLabelsSayWhatIsOwnedAndEquipped()
	{
		Open(0);
		Shows("slider speed: 0.09", "slider grip: 0.07", "stats block back");
		Game.Do("panel CHASSIS");
		SwipeLeft();
		SwipeLeft();
		Shows("panel chassis: CHASSI03", "slider speed: 0.18", "slider handling: 0.27", "slider grip: 0.20", "stats block forward",
			"label precoChassi: 10000", "label buyChassi: BUY", "label equipChassi: EQUIP", "colour buyChassi white, equipChassi white");
		Game.Do("panel CHASSI01");
		Shows("slider speed: 0.09", "label precoChassi: FREE", "label buyChassi: BOUGHT", "label equipChassi: EQUIPED", "colour buyChassi green, equipChassi green");
	}

	[Fact]
	public void BuyingTakesThePriceOrShowsNoMoneyAndOwnedItemsCostNothing()
	{
		Open(12000);
		Game.Do("panel ENGINES");
		SwipeLeft();
		Game.Do("tap BuyEngine", "tap BuyEngine");
		Shows("label Coins: 9000", "label buyMotor: BOUGHT");
		SwipeLeft();
		Game.Do("tap BuyEngine");
		Shows("panel Garage panels: NO MONEY", "pop-up: unlock hint and message back, back button left");
		Game.Do("tap BackB");
		Shows("panel engines: ENGINE03", "label buyMotor: BUY", "label Coins: 9000");
		SwipeLeft();
		Game.Do("tap BuyEngine");
		Shows("pop-up: unlock hint and message forward, back button centred");
	}

	[Fact]
	public void EquippingAnOwnedBodyRebuildsThePreviewAndAnUnownedOneIsRefused()
	{
		Open(0);
		Game.Do("panel CARS");
		SwipeLeft();
		Game.Do("tap SetCar");
		Shows("car trotter(Clone) at (0.0, -150.0, 0.0)", "label equipCar: EQUIPED", "equipped body 1, chassis 0, engine 0, wheels 0, nitro 0; shadows 1");
		Assert.Single(GameObject.FindGameObjectsWithTag("Car"));
		SwipeLeft();
		SwipeLeft();
		Game.Do("tap SetCar");
		Shows("car trotter(Clone) at (0.0, -150.0, 0.0)", "label equipCar: EQUIP", "equipped body 1, chassis 0, engine 0, wheels 0, nitro 0; shadows 1");
	}

	[Fact]
	public void RefillFillsTheNitroAtTenCoinsAPointOnlyWhenTheCoinsSuffice()
	{
		Open(1500);
		Game.Do("tap Refill");
		Shows("label Coins: 500", "equipped body 0, chassis 0, engine 0, wheels 0, nitro 100; shadows 1");
		MainScript.Equipamentos[7] = 40;
		Game.Do("tap Refill");
		Shows("label Coins: 500", "equipped body 0, chassis 0, engine 0, wheels 0, nitro 40; shadows 1");
	}

	[Fact]
	public void BuyCoinsOpensTheOfferWallAndAFeaturedOfferAtMostEverySixthTime()
	{
		Open(0);
		Game.Do("panel COINS");
		TextWriter stdout = Console.Out;
		StringWriter o = new StringWriter();
		Console.SetOut(o);
		try
		{
			// The menu's CheckEarnedCoins asks for a featured offer; here it is asked before each round.
			for (int i = 0; i < 7; i++)
			{
				TapjoyManager.GetInstance().RequestGetFeaturedApp();
				TapjoyManager.GetInstance().UpdateRequestedResponses();
				Game.Do("tap BuyCoins");
			}
		}
		finally { Console.SetOut(stdout); }
		string s = o.ToString();
		Assert.Equal(7, s.Split("showing the offer wall").Length - 1);
		Assert.Equal(2, s.Split("showing the featured app").Length - 1);
	}

	[Fact]
	public void DraggingAcrossAnItemPanelBrowsesItAloneAndTheArrowsHideAtTheEnds()
	{
		Open(0);
		Game.Do("panel WHEELS");
		Shows("panel wheels: TIRE01", "arrows next");
		SwipeLeft();
		Shows("panel wheels: TIRE02", "arrows prev next");
		Swipe(400, 600);
		Shows("panel wheels: TIRE01", "arrows next");
		Game.Do("hold 600 600", "hold 300 600", "release");
		Shows("panel wheels: TIRE01", "arrows next");
		for (int i = 0; i < 4; i++) SwipeLeft();
		Shows("panel wheels: TIRE05", "arrows prev");
		Game.Do("panel GARAGE", "panel CHASSIS");
		Shows("panel chassis: CHASSI01");
	}

	[Fact]
	public void EscapeReturnsToGarageThenSavesAndLeavesForTheMenu()
	{
		Open(5000);
		Game.Do("panel WHEELS");
		SwipeLeft();
		Game.Do("tap BuyWheel", "tap EquipWheel", "key Escape");
		Shows("panel Garage panels: GARAGE");
		Game.Do("key Escape");
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal("Menu", LoadingManager.nextLevel);
		string saved = File.ReadAllText(PlayerPrefs.FilePath);
		foreach (string l in new[] { "grana\tint\t2000", "Roda\tstring\t1|1|0", "Equipamentos\tstring\t0|0|0|0|1|" })
			Assert.Contains(l, saved);
	}

	[Fact]
	public void PricesByItemAndWhatANewUserOwns()
	{
		Open(0);
		Prices("CARS", MainScript.nomesCarrosBD, "Car", "FREE FREE FREE 40000 60000 70000 90000 200000 300000 500000 500000 500000 500000", 3);
		Prices("CHASSIS", MainScript.nomesChassisBD, "Chassi", "FREE 3000 10000 25000 50000", 1);
		Prices("ENGINES", MainScript.nomesMotoresBD, "Motor", "FREE 3000 10000 25000 50000", 1);
		Prices("WHEELS", MainScript.nomesRodasBD, "Wheel", "FREE 3000 10000 25000 50000", 1);
		Prices("COINS", new[] { "PACK1", "PACK2", "PACK3", "PACK4", "PACK5", "PACK6" }, "Coins", "30000 70000 160000 350000 1000000 2000000", 0);
	}
	static void Prices(string panel, string[] items, string part, string prices, int owned)
	{
		Game.Do("panel " + panel);
		string[] p = prices.Split(' ');
		for (int i = 0; i < items.Length; i++)
		{
			Game.Do("panel " + items[i]);
			Shows("label preco" + part + ": " + p[i]);
			if (part != "Coins") Shows("label buy" + part + ": " + (i < owned ? "BOUGHT" : "BUY"));
		}
		Game.Do("panel GARAGE");
	}
}
