using Fabric.Answers;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class HomeTests
{
	[Fact]
	public void J1_FirstStartGrantsSongsAndCreditsOnce() {
		Game.New();
		Host.Load("Home");
		Host.Frame();
		Assert.Equal("jadeh", PlayerPrefs.GetString("rkvitamin30SongName"));
		Assert.Equal("vitamin 30", PlayerPrefs.GetString("rkvitamin30Free"));
		Assert.Equal(9, PlayerPrefs.GetInt("Credits"));
		Assert.Equal(9, PlayerPrefs.GetInt("TotalCredits"));
		Assert.True(SoomlaStore.Initialized);
		Assert.False(AdadPlugin.BannerShown);
		LocalStoreEventHandler handler = GeneralFunctions.localEventHandler;
		Assert.NotNull(handler);

		Host.Load("SongsList");
		Host.Frame();
		Assert.NotNull(GameObject.Find("Data Transfer"));
		Host.Load("Home");
		Host.Frame();
		Assert.Null(GameObject.Find("Data Transfer"));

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
			Host.Run(0.66f);
			Assert.Equal("Home", Application.loadedLevelName);
			Host.Run(0.06f);
			Assert.Equal(scene, Application.loadedLevelName);
		}

		Host.Load("SongsList");
		Host.Frame();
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

		Assert.False(Host.QuitCalled);
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.QuitCalled);
	}
}
