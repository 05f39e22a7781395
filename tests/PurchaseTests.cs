/*
 * Covers buying credit packs and time passes. BuyScenes builds the Buy scene: six pack buttons on
 * an RKCreditsBuy, loading overlays, and a limit panel holding RKBuyLimitPacks. OpenBuy goes Home,
 * opens the purchase screen and waits for it to load. SoomlaStore.MarketPays decides whether the
 * test market completes a purchase; while it is false, buying changes nothing.
 */
using System;
using System.Threading;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static partial class Game
{
	static partial void BuyScenes() {
		Host.Scene("Buy", () => {
			Obj("Data Transfer", null, typeof(RKDataTransfer));
			Obj("Load Fade", null, typeof(RKLoadFade));
			var buy = Obj("Credits Buy", null, typeof(RKCreditsBuy)).GetComponent<RKCreditsBuy>();
			// The names are created in order and assigned to the six fields through one tuple.
			GameObject[] b = Array.ConvertAll(new[] { "Starter", "Bronze", "Silver", "Golden", "VIP", "Time Limit" }, n => Obj(n, buy.gameObject, typeof(Image), typeof(Button)));
			(buy.starter, buy.bronze, buy.silver, buy.golden, buy.vip, buy.timelimit) = (b[0], b[1], b[2], b[3], b[4], b[5]);
			buy.whiteLoad = Panel("Buy White Load", buy.gameObject, typeof(Image));
			buy.loadingCircle = Panel("Buy Loading Circle", buy.gameObject, typeof(Image));
			buy.panels = new[] { Panel("Limit Panel", null) };
			Obj("Limit Packs", buy.panels[0], typeof(RKBuyLimitPacks));
		});
	}

	public static void OpenBuy() {
		Host.Load("Home");
		Host.Frame();
		C<GeneralFunctions>("GeneralFunctions").openCreditsBuy();
		Host.RunUntil(() => Application.loadedLevelName == "Buy", 2);
		Host.Frame();
	}
}

public class PurchaseTests
{
	static readonly string[] packs = { "Starter", "Bronze", "Silver", "Golden", "VIP" };

	static void Buy(string pack) {
		// The pack name selects the buy method by reflection; for example, Golden invokes
		// buyGoldenPack.
		Game.Click(pack, () => typeof(RKCreditsBuy).GetMethod("buy" + pack + "Pack").Invoke(Game.C<RKCreditsBuy>("Credits Buy"), null));
	}

	[Fact]
	public void J23_PaidPacksGrantCreditsOrVipOnce() {
		Game.New();
		Game.OpenBuy();
		// With the market not paying, no pack grants credits, sets its purchased flag or disables
		// ads.
		foreach (string pack in packs) Buy(pack);
		Host.Frame();
		Assert.Equal("Buy", Application.loadedLevelName);
		Assert.Equal(9, PlayerPrefs.GetInt("Credits"));
		Assert.All(packs, p => Assert.False(PlayerPrefs.HasKey(p.ToUpper() + "_PACKisPurchased")));
		Assert.False(PlayerPrefs.HasKey("Ads Disabled"));

		SoomlaStore.MarketPays = true;
		// The packs grant 5, 15, 25 and 35 credits, and VIP grants none. Starting from 9, that
		// gives 9 + 5 + 15 + 25 + 35 = 89.
		int[] adds = { 5, 15, 25, 35, 0 };
		for (int i = 0; i < packs.Length; i++) {
			int credits = PlayerPrefs.GetInt("Credits");
			Buy(packs[i]);
			Assert.Equal(credits + adds[i], PlayerPrefs.GetInt("Credits"));
			Assert.Equal(credits + adds[i], PlayerPrefs.GetInt("TotalCredits"));
			Assert.Equal(1, PlayerPrefs.GetInt(packs[i].ToUpper() + "_PACKisPurchased"));
			Assert.Equal(1, PlayerPrefs.GetInt("Ads Disabled"));
			Game.LoadedAfterFrame("Bazaarche");
			Game.OpenBuy();
			// After buying pack i, that pack and every earlier one are disabled and later ones
			// stay enabled. Time Limit is disabled once VIP is bought.
			for (int j = 0; j < packs.Length; j++) Assert.Equal(j > i, Game.C<Button>(packs[j]).interactable);
			Assert.Equal(i < 4, Game.C<Button>("Time Limit").interactable);
		}
		Assert.Equal(89, PlayerPrefs.GetInt("Credits"));
		Assert.Equal(1, PlayerPrefs.GetInt("VIP_USER"));
		SoomlaStore.MarketPays = false;

		Game.O("Limit Panel").SetActive(true);
		// Escape closes the limit panel without raising the white overlay.
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.False(Game.O("Limit Panel").activeSelf);
		Assert.False(Game.O("Buy White Load").activeSelf);
		using (new StoreTests.Bucket()) {
			Host.Load("Bazaarche");
			Host.Frame();
			Game.C<RKCreditsControl>("RKCreditsControl").openStore();
			Game.LoadedAfterFrame("Buy");
			Host.Frame();
			Host.Press(KeyCode.Escape);
			Host.Frame();
			// Coming from the store, Escape raises the white overlay and then returns to the store
			// scene.
			Assert.True(Game.O("Buy White Load").activeSelf);
			Host.RunUntil(() => Application.loadedLevelName == "Bazaarche", 1);
		}
	}

	[Fact]
	public void J24_TimePassMakesVipForItsPlayTime() {
		Game.New();
		Game.OpenBuy();
		var limit = Game.C<RKBuyLimitPacks>("Limit Packs");
		// Unpaid time passes change nothing.
		foreach (Action buy in new Action[] { limit.buy15min, limit.buy30min, limit.buy1hour }) Game.Click("Limit Packs", buy);
		Host.Frame();
		Assert.Equal("Buy", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("VIP_USER"));
		Assert.False(PlayerPrefs.HasKey("TimeLimitPackEnabled"));

		SoomlaStore.MarketPays = true;
		Game.Click("Limit Packs", limit.buy15min);
		Assert.Equal(1, PlayerPrefs.GetInt("VIP_USER"));
		// The 15 minute pass ends at 900 seconds of play.
		Assert.Equal(900, PlayerPrefs.GetInt("EndValue"));
		Assert.Equal(1, PlayerPrefs.GetInt("Ads Disabled"));
		Game.LoadedAfterFrame("Bazaarche");
		Host.Load("Home");
		// 10.5 s of play counts 10 seconds in startValue, and 5 s of simulated play while paused
		// adds nothing.
		Host.Run(10.5f);
		Host.Pause(true);
		Host.Run(5);
		Assert.Equal(10, PlayerPrefs.GetInt("startValue"));
		// Resuming after 2.1 s of real time brings startValue to at least 12.
		Thread.Sleep(2100);
		Host.Pause(false);
		int start = PlayerPrefs.GetInt("startValue");
		Assert.True(start >= 12);
		Host.Run(10);
		Game.Restart();
		Host.Load("Home");
		start = PlayerPrefs.GetInt("startValue");
		// 10 more seconds and a restart keep the count, which lands at 22 to 24.
		Assert.InRange(start, 22, 24);
		Host.Run(900.5f - start);
		Assert.Equal(900, PlayerPrefs.GetInt("startValue"));
		// VIP still holds at exactly 900 and ends one second later, which also clears
		// TimeLimitPackEnabled.
		Assert.Equal(1, PlayerPrefs.GetInt("VIP_USER"));
		Host.Run(1);
		Assert.Equal(0, PlayerPrefs.GetInt("VIP_USER"));
		Assert.Equal(0, PlayerPrefs.GetInt("TimeLimitPackEnabled"));

		SoomlaStore.MarketPays = true;
		// The one hour and 30 minute passes set 3600 and 1800.
		foreach (var (buy, end) in new (Func<RKBuyLimitPacks, Action>, int)[] { (l => l.buy1hour, 3600), (l => l.buy30min, 1800) }) {
			Game.OpenBuy();
			Game.Click("Limit Packs", buy(Game.C<RKBuyLimitPacks>("Limit Packs")));
			Assert.Equal(end, PlayerPrefs.GetInt("EndValue"));
			Assert.Equal(1, PlayerPrefs.GetInt("VIP_USER"));
		}
		SoomlaStore.MarketPays = false;
		RKTimeLimiter limiter = GameObject.Find("TimeCheck").GetComponent<RKTimeLimiter>();
		Host.Pause(true);
		// While paused, lastTime is moved an hour ahead. Resuming then shows the clock-changed
		// warning, and QuitAndTry quits.
		PlayerPrefs.SetString("lastTime", DateTime.Now.AddHours(1).ToString());
		Host.Pause(false);
		Assert.True(limiter.timeChangedWarning.activeSelf);
		Game.Click(limiter.timeChangedWarning, limiter.QuitAndTry);
		Assert.True(Host.QuitCalled);
	}
}
