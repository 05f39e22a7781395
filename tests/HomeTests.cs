/*
 * Drives the home screen through a simulated host. Each test starts a fresh game with Game.New,
 * loads scenes with Host.Load and advances time with Host.Frame or Host.Run. It then inspects
 * PlayerPrefs, scene objects and what the host recorded: intents, opened URLs and quit calls.
 * PlayerPrefs and host records persist across scene loads and Game.Restart within one test, so
 * later assertions depend on the steps before them.
 */
using System.IO;
using Fabric.Answers;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class HomeTests
{
	[Fact]
	public void J1_FirstStartGrantsSongsAndCreditsOnce() {
		Game.New();
		// The kit list pairs a name that no type carries with the exporter's directory getter. The
		// assertions below expect startup to have created the external files directory anyway.
		Host.FabricKits = "No.Such.Kit,RKExportWav.GetAndroidExternalFilesDir";
		Host.Load("Home");
		Host.Frame();
		Assert.True(Directory.Exists(Path.Combine(Game.Data, "external", "files")));
		Assert.Equal("jadeh", PlayerPrefs.GetString("rkvitamin30SongName"));
		Assert.Equal("vitamin 30", PlayerPrefs.GetString("rkvitamin30Free"));
		// The first start grants 9 credits and sets the lifetime total to the same 9.
		Assert.Equal(9, PlayerPrefs.GetInt("Credits"));
		Assert.Equal(9, PlayerPrefs.GetInt("TotalCredits"));
		Assert.True(SoomlaStore.Initialized);
		Assert.False(AdadPlugin.BannerShown);
		// The handler is kept so that it can be compared by reference after Game.Restart. It must
		// still be the same instance, not a new one.
		LocalStoreEventHandler handler = GeneralFunctions.localEventHandler;
		Assert.NotNull(handler);

		Host.Load("SongsList");
		Host.Frame();
		Assert.NotNull(GameObject.Find("Data Transfer"));
		// SongsList creates the Data Transfer object, and coming back to Home must leave none
		// behind.
		Host.Load("Home");
		Host.Frame();
		Assert.Null(GameObject.Find("Data Transfer"));

		// Credits are lowered to 4 before the restart. A repeated first-start grant would show up
		// as Credits back at 9 or TotalCredits above 9.
		PlayerPrefs.SetInt("Credits", 4);
		Host.Frame();
		Game.Restart();
		Host.Load("Home");
		Host.Frame();
		Assert.Equal(4, PlayerPrefs.GetInt("Credits"));
		Assert.Equal(9, PlayerPrefs.GetInt("TotalCredits"));
		Assert.Same(handler, GeneralFunctions.localEventHandler);
	}

	[Fact]
	public void J2_ScreensOpenAfterTheFadeAndBackReturns() {
		Game.New();
		// Each tuple names the GeneralFunctions method to invoke by reflection, the scene it
		// should reach and the panel that fades in. Only the white panel also shows the loading
		// text.
		foreach (var (open, scene, panel) in new (string, string, string)[] {
			("openSongsList", "SongsList", "Gray Panel"), ("openRecordsList", "RecordsList", "Gray Panel"), ("openStore", "Bazaarche", "White Panel"),
			("openCreditsBuy", "Buy", "White Panel"), ("openAbout", "About", "Gray Panel") }) {
			Host.Load("Home");
			Host.Frame();
			typeof(GeneralFunctions).GetMethod(open).Invoke(Game.C<GeneralFunctions>("GeneralFunctions"), null);
			Assert.True(Game.O(panel).activeSelf);
			Assert.True(Game.O("Loading Circle").activeSelf);
			Assert.Equal(panel == "White Panel", Game.O("Loading Text").activeSelf);
			Assert.Equal(1f, Game.C<CanvasRenderer>(panel).GetAlpha());
			// At 0.66 s the scene is still Home, and by 0.72 s the target has loaded. The load
			// therefore fires between those two points, after the fade.
			Host.Run(0.66f);
			Assert.Equal("Home", Application.loadedLevelName);
			Host.Run(0.06f);
			Assert.Equal(scene, Application.loadedLevelName);
		}

		Host.Load("SongsList");
		Host.Frame();
		// Escape is tried three ways. With the warning open, it only closes the warning. With an
		// exit panel assigned, it shows that panel. With neither, it returns Home.
		Game.O("New Record Warning").SetActive(true);
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.False(Game.O("New Record Warning").activeSelf);
		Assert.Equal("SongsList", Application.loadedLevelName);
		var back = Game.C<RKBackStack>("Back");
		back.exitPanel = Game.Panel("Exit Panel", null);
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.True(back.exitPanel.activeSelf);
		back.closePanel();
		Assert.False(back.exitPanel.activeSelf);
		back.exitPanel = null;
		Host.Press(KeyCode.Escape);
		Game.LoadedAfterFrame("Home");
		Game.Frames(2);
		Host.Load("SongsList");
		Game.C<RKBackStack>("Back").backToHome();
		Game.LoadedAfterFrame("Home");

		// On Home itself, Escape quits rather than navigating.
		Assert.False(Host.QuitCalled);
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.QuitCalled);
	}

	[Fact]
	public void J3_LinksRatingSharingHintsAndAbout() {
		Game.New();
		string[] hints = { "Rate", "Share", "Telegram", "Instagram" };
		// Five starts cycle the hints. On start n, only the hint at index n % 4 shows, and only on
		// even starts. So starts 0, 2 and 4 show Rate, Telegram and Rate, and starts 1 and 3 show
		// nothing.
		for (int start = 0; start < 5; start++) {
			Host.Load("Home");
			Host.Frame();
			foreach (string hint in hints) Assert.Equal(hint == hints[start % 4] && start % 2 == 0, Game.O(hint + " Text").activeSelf);
			// Only the first start runs the pulse, share and link checks; later starts only verify
			// which hint is visible.
			if (start > 0) continue;
			Transform rate = Game.O("Rate").transform;
			// The Rate button pulses: it is scaled above 1.15 after 20 frames and is back at 1 by
			// frame 120.
			Game.Frames(20);
			Assert.True(rate.localScale.x > 1.15f);
			Game.Frames(100);
			Assert.Equal(1f, rate.localScale.x, 0.001f);
			var general = Game.C<GeneralFunctions>("GeneralFunctions");
			general.share();
			// Host.Intents keeps intents in the order they were sent. The share intent is
			// therefore index 0, and the rating intent below is index 1.
			AndroidJavaObject send = Host.Intents[0];
			Assert.Equal("android.intent.action.SEND", send.Call<string>("getAction"));
			Assert.Equal("text/plain", send.Call<string>("getType"));
			Assert.NotEmpty(send.Call<string>("getStringExtra", "android.intent.extra.SUBJECT"));
			Assert.Contains("com.example.app", send.Call<string>("getStringExtra", "android.intent.extra.TEXT"));
			Assert.Equal("Sharing to Friends", Answers.Logged[0].Key);
			general.openPelderioInsta();
		}
		var home = Game.C<GeneralFunctions>("GeneralFunctions");
		home.rateRapStar();
		AndroidJavaObject edit = Host.Intents[1];
		Assert.Equal("android.intent.action.EDIT", edit.Call<string>("getAction"));
		Assert.Equal("bazaar://details?id=com.example.app", edit.Call<AndroidJavaObject>("getData").Call<string>("toString"));
		Assert.Equal("com.farsitel.bazaar", edit.Call<string>("getPackage"));
		home.openPelderioTele();
		Assert.Equal(1, PlayerPrefs.GetInt("Tele"));
		var beatup = Game.C<RKPanelControl>("Beatup Panel");
		beatup.openPanel();
		Assert.True(beatup.gameObject.activeSelf);
		beatup.closePanel();
		Assert.False(beatup.gameObject.activeSelf);
		// Tele is cleared first, so the final check proves that openBeatupTele sets it again. The
		// other three flags come from the earlier calls.
		PlayerPrefs.DeleteKey("Tele");
		beatup.openBeatupTele();
		foreach (string pref in new[] { "Shared", "Insta", "Rated", "Tele" }) Assert.Equal(1, PlayerPrefs.GetInt(pref));

		// The About scene is built with only an RKAboutUs object, which is all its link methods
		// need.
		Host.Scene("About", () => Game.Obj("About Us", null, typeof(RKAboutUs)));
		home.openAbout();
		Host.RunUntil(() => Application.loadedLevelName == "About");
		var about = Game.C<RKAboutUs>("About Us");
		foreach (System.Action link in new System.Action[] { about.openPelderioTele, about.openPelderioInsta, about.openPelderioSupport, about.openRapStarTerms, about.openPeldeRioAds }) link();
		// Opened URLs accumulate over the whole test. The first three come from the Home calls in
		// call order, and the last five come from the About links in the order of the array.
		Assert.Equal(new[] { "instagram://user?username=sample.channel", "tg://resolve?domain=sample_channel", "tg://resolve?domain=example_channel",
			"tg://resolve?domain=studio_channel", "instagram://user?username=studio.page", "tg://resolve?domain=studio_support",
			"tg://resolve?domain=app_terms", "tg://resolve?domain=studio_ads" }, Host.OpenedUrls);
	}
}
