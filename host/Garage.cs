// The Garage scene: the main panels (GARAGE 1, CARS 2, CHASSIS 3, ENGINES 4, WHEELS 5, COINS 6,
// NO MONEY 7), each item panel with its nested manager of items, their labels and buttons, the stats
// sliders, the coins label, the preview spot, the pop-up and the music.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterGarage() { Add("Garage", Garage); }

	static void Garage()
	{
		Camera cam = Build.Cam("Main Camera", new Vector3(0, 0, -1000));
		GameObject obj = Build.Obj("Garage");
		Build.Sound(obj, "garage music", 120f, true);
		Garage g = obj.AddComponent<Garage>();
		g.carrosplayers = Cars.Prefabs();
		g.CarroPlayer = Build.Obj("CarroPlayer", null, new Vector3(0, -150, 0));
		g.Coins = Build.Label(null, "Coins");
		Transform stats = Build.Obj("Stats").transform;
		g.grip = Build.Slider(stats, "grip");
		g.handling = Build.Slider(stats, "handling");
		g.speed = Build.Slider(stats, "speed");

		g.panelManager = Build.Panels("Garage panels", null, "GARAGE", "CARS", "CHASSIS", "ENGINES", "WHEELS", "COINS", "NO MONEY");
		Build.Buttons(Build.Panel(g.panelManager, "GARAGE"), g, "Refill", "Back");

		g.carpanel = Shop(g, "CARS", "bodies", MainScript.nomesCarrosBD, "Car", "SetCar", "BuyCarro", cam, out g.precoCar, out g.equipCar, out g.buyCar, out g.unlockCar);
		g.chassipanel = Shop(g, "CHASSIS", "chassis", MainScript.nomesChassisBD, "Chassi", "EquipChassi", "BuyChassi", cam, out g.precoChassi, out g.equipChassi, out g.buyChassi, out g.unlockChassi);
		g.motorpanel = Shop(g, "ENGINES", "engines", MainScript.nomesMotoresBD, "Motor", "EquipEngine", "BuyEngine", cam, out g.precoMotor, out g.equipMotor, out g.buyMotor, out g.unlockMotor);
		g.wheelpanel = Shop(g, "WHEELS", "wheels", MainScript.nomesRodasBD, "Wheel", "EquipWheel", "BuyWheel", cam, out g.precoWheel, out g.equipWheel, out g.buyWheel, out g.unlockWheel);

		Transform coins = Build.Panel(g.panelManager, "COINS");
		g.Coinspanel = Items(coins, "packs", new[] { "PACK1", "PACK2", "PACK3", "PACK4", "PACK5", "PACK6" }, cam);
		g.precoCoins = Build.Label(coins, "precoCoins");
		Build.Button(coins, g, "BuyCoins");

		Transform noMoney = Build.Panel(g.panelManager, "NO MONEY");
		// Laid out with the unlock hint back and the back button left, until a part's purchase places them.
		Build.Label(noMoney, "NoMoney", "NOT ENOUGH COINS");
		g.UnlockInPopUp = Build.Art("UnlockInPopUp", noMoney, new Vector3(0, 0, -11));
		g.PopUpMessage = Build.Label(noMoney, "PopUpMessage", "UNLOCK THE ONE BEFORE IT FIRST").gameObject;
		g.PopUpMessage.transform.localPosition = new Vector3(0, 0, -11);
		g.PopUpBack = Build.Button(noMoney, g, "BackB").gameObject;
		g.PopUpBack.transform.localPosition = new Vector3(-56, 0, 0);

		GameObject click = Build.Obj("Click");
		Build.Sound(click, "click", 0.2f, false, false);
		Build.Add<ControlaVolume>(click, c => c.tipo = ControlaVolume.Tipo.Efeito);
		Build.Obj("CarTicket").AddComponent<CarTicket>();
		// Only GARAGE is in; EZ GUI deactivates the dismissed panels.
		foreach (UIPanel p in g.panelManager.Panels)
		{
			p.deactivateAllOnDismiss = true;
			if (p.index > 1) p.gameObject.SetActiveRecursively(false);
		}

		SpriteText[] cores = { g.buyCar, g.equipCar, g.buyChassi, g.equipChassi, g.buyMotor, g.equipMotor, g.buyWheel, g.equipWheel };
		Watch(() =>
		{
			List<string> s = new List<string>();
			foreach (SpriteText l in cores)
				if (Shell.Visible(l.gameObject)) s.Add(l.name + (l.color == Color.green ? " green" : " white"));
			return s.Count > 0 ? "colour " + string.Join(", ", s) : null;
		});
		Watch(() => "equipped body " + MainScript.Equipamentos[0] + ", chassis " + MainScript.Equipamentos[1] + ", engine " + MainScript.Equipamentos[8]
			+ ", wheels " + MainScript.Equipamentos[4] + ", nitro " + MainScript.Equipamentos[7]
			+ "; shadows " + Object.FindObjectsOfType(typeof(Sombrathinking)).Length);
		Watch(() => "stats block " + (g.speed.transform.parent.position.z == -130 ? "forward" : "back"));
		Watch(() => Shell.Visible(g.PopUpBack) ? "pop-up: unlock hint and message " + (g.PopUpMessage.transform.localPosition.z == -200 ? "forward" : "back")
			+ ", back button " + (g.PopUpBack.transform.localPosition.x == 0 ? "centred" : "left") : null);
		WatchSounds();
	}

	// An item panel: its items, the price label, the equip and buy buttons with their labels, the unlock button.
	static UIPanelManager Shop(Garage g, string panel, string name, string[] items, string part, string equip, string buy, Camera cam,
		out SpriteText preco, out SpriteText equipado, out SpriteText comprado, out GameObject unlock)
	{
		Transform t = Build.Panel(g.panelManager, panel);
		preco = Build.Label(t, "preco" + part);
		equipado = Build.Label(Build.Button(t, g, equip).transform, "equip" + part);
		comprado = Build.Label(Build.Button(t, g, buy).transform, "buy" + part);
		unlock = Build.Art("unlock" + part, t);
		return Items(t, name, items, cam);
	}

	// A nested manager of items, swiped by a mouse drag over its box, with its two arrows.
	static UIPanelManager Items(Transform panel, string name, string[] items, Camera cam)
	{
		UIPanelManager m = Build.Panels(name, panel, items);
		BoxCollider box = Build.Add<BoxCollider>(m.gameObject, b => b.size = new Vector3(800, 400, 10));
		SetasSelecao setas = Build.Add<SetasSelecao>(m.gameObject, s => { s.panelManager = m; s.arrowNext = Build.Art("ArrowNext", panel); s.arrowPrev = Build.Art("ArrowPrev", panel); });
		Build.Add<DragablePanels>(m.gameObject, d => { d.loja = setas; d.metodoParaMoverParaFrente = "ArrowNext"; d.metodoParaMoverParaTraz = "ArrowPrev"; d.col = box; d.cam = cam; });
		Watch(() => Shell.Visible(m.gameObject) ? "arrows" + (setas.arrowPrev.active ? " prev" : "") + (setas.arrowNext.active ? " next" : "") : null);
		return m;
	}
}
