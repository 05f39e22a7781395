/*
 * Covers the song libraries: free previews, starting new recordings, reopening and deleting saved
 * records, and the downloads list. Helpers fabricate on-disk state. Dir creates a folder and
 * backdates its write time by a given number of minutes, which lets a test control list order.
 * Record makes a saved-record folder. Download writes a manifest, copies the test song and cover,
 * and sets the PlayerPrefs the lists read. Rows are reached by child index starting at 1, and
 * their controls by child position.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static partial class Game
{
	/// <summary>
	/// Builds the DownloadsList scene around a template row, refObj. Its play, delete and name
	/// children are created in that order, so tests reach them as child 0, 1 and 2. One delete
	/// panel is shared by every row, and the empty notice, loading overlays and teaser player are
	/// wired to the fields the manager and player read.
	/// </summary>
	static partial void DownloadScenes() {
		Host.Scene("DownloadsList", () => {
			Obj("Data Transfer", null, typeof(RKDataTransfer));
			Obj("Load Fade", null, typeof(RKLoadFade));
			var m = Obj("Downloads", null, typeof(RKDownloadManager)).GetComponent<RKDownloadManager>();
			m.refObj = Panel("Download Row", Obj("Download List", null), typeof(RKRecordID), typeof(RKSongDataKeeper), typeof(RKDeleteDownloaded));
			Obj("Download Icon", Obj("Download Play", m.refObj, typeof(Button)), typeof(Image));
			Obj("Download Delete", m.refObj, typeof(Button));
			Obj("Download Name", m.refObj, typeof(Text));
			GameObject panel = Panel("Delete Download Panel", null);
			// Panel children take their names from the panel, which yields the "Delete Download
			// Panel Confirm" button that J21 looks up.
			foreach (string part in new[] { " Title", " Cancel", " Confirm" }) Obj(panel.name + part, panel, typeof(Button));
			m.refObj.GetComponent<RKDeleteDownloaded>().deletePanel = panel;
			m.panels = new[] { panel };
			m.noDownloads = Panel("No Downloads", null);
			m.whiteLoad = Panel("White Load", null, typeof(Image));
			m.loadingCircle = Panel("Download Loading", null);
			var t = Obj("Teaser Player", null, typeof(AudioSource), typeof(RKSongTeaserPlayer)).GetComponent<RKSongTeaserPlayer>();
			// The player is pointed at the AudioSource on its own object. Each sprite is a
			// separate instance, so tests can tell play from stop by reference.
			t.teaserPlayer = t.GetComponent<AudioSource>();
			t.playSprite = new Sprite();
			t.stopSprite = new Sprite();
		});
	}
}

public class LibraryTests
{
	static GameObject Row(string list, int i) { return Game.O(list).transform.GetChild(i).gameObject; }

	static GameObject Child(GameObject o, int i) { return o.transform.GetChild(i).gameObject; }

	static string T(GameObject o, int i) { return Child(o, i).GetComponent<Text>().text; }

	static void Open(string scene) { Host.Load(scene); Game.Frames(2); }

	/// <summary>
	/// Age is in minutes before now: age 0 is current and age 2 is two minutes older. The lists
	/// checked below show newer folders first.
	/// </summary>
	static string Dir(string d, int age) {
		Directory.CreateDirectory(d);
		Directory.SetLastWriteTime(d, DateTime.Now.AddMinutes(-age));
		return d + "/";
	}

	static string Record(string rid, int age) { return Dir(RKDictionary.savePath + rid, age); }

	static void Download(string id, int age) {
		string d = Dir(RKDictionary.DownloadPath + id, age);
		// The manifest holds a name and a producer separated by a bar, for example "dl2 name|dl2
		// prod".
		File.WriteAllText(d + "manifest", id + " name|" + id + " prod");
		File.Copy(Path.Combine(Game.TestData, "song.mp3"), d + id + ".mp3");
		File.Copy(Path.Combine(Game.TestData, "cover.png"), d + "front");
		PlayerPrefs.SetInt(id + "Downloaded", 1);
		PlayerPrefs.SetString(id + "SongName", id + " name");
		// Writing files into the folder updates its write time, so Dir is called again to restore
		// the requested age.
		Dir(d, age);
	}

	[Fact]
	public void J4_FreeSongPreviewPlaysStopsSwitchesAndResets() {
		Game.New();
		Open("SongsList");
		var t = Game.C<RKSongTeaserPlayer>("Teaser Player");
		Image a = Game.C<Image>("rkvitamin30 Icon"), b = Game.C<Image>("rkdelnevesht Icon");
		// Clicking a free song toggles its preview. The first click plays it and shows the stop
		// sprite in a red tint. The second click stops it and restores the play sprite in white.
		Game.Click("rkvitamin30", t.loadFreeSong);
		Assert.True(t.teaserPlayer.isPlaying);
		Assert.Equal("rkvitamin30", t.teaserPlayer.clip.name);
		Assert.Same(t.stopSprite, a.sprite);
		Assert.Equal((Color)new Color32(255, 109, 109, 255), a.color);
		Game.Click("rkvitamin30", t.loadFreeSong);
		Assert.False(t.teaserPlayer.isPlaying);
		Assert.Same(t.playSprite, a.sprite);
		Assert.Equal(Color.white, a.color);
		Game.Click("rkvitamin30", t.loadFreeSong);
		// With one preview playing, clicking another song switches the clip to that song.
		Game.Click("rkdelnevesht", t.loadFreeSong);
		Assert.Equal("rkdelnevesht", t.teaserPlayer.clip.name);
		Assert.Same(t.stopSprite, b.sprite);
		// After 3.1 s the preview has stopped by itself and its icon has reset. One more click
		// starts it again.
		Host.Run(3.1f);
		Assert.False(t.teaserPlayer.isPlaying);
		Assert.Same(t.playSprite, b.sprite);
		Game.Click("rkdelnevesht", t.loadFreeSong);
		Assert.True(t.teaserPlayer.isPlaying);
	}

	[Fact]
	public void J5_NewRecordingWarnsOverAnOpenRecordAndCountsUp() {
		Game.New();
		Download("dl", 0);
		// Runs the same flow for the free song and for a downloaded one. Each uses its own warning
		// object, button and check method.
		foreach (bool free in new[] { true, false }) {
			string id = free ? "rkvitamin30" : "dl";
			for (int n = 1; n <= 2; n++) {
				Open("SongsList");
				var o = Game.C<RKOpeningEvent>("Opening");
				GameObject warning = free ? o.newRecordWarning : o.newRecordWarningdl;
				// On a downloaded row, child 4 is the record button.
				GameObject button = free ? Game.O(id) : Child(Row("Downloaded Songs", 1), 4);
				Action check = free ? o.checkForPreRecord : o.checkForPreRecord2;
				Game.Click(button, check);
				// On the second pass, the folder id_1 saved at the end of pass one exists, so the
				// check raises the warning. Abort hides it. Re-checking and then clicking the
				// warning's child 2, which is named after the song id, opens the song anyway.
				if (n == 2) {
					Assert.True(warning.activeSelf);
					Assert.Equal(id, Child(warning, 2).name);
					(free ? (Action)o.abortRequest : o.abortRequestdl)();
					Assert.False(warning.activeSelf);
					Game.Click(button, check);
					Game.Click(Child(warning, 2), free ? o.OpenFreeSong : o.OpenSong);
				}
				Assert.True(o.waitingState.activeSelf);
				// Record numbers count upward per song: pass n yields id_n, for example
				// rkvitamin30_2 after rkvitamin30_1 was saved. The same value is handed on through
				// RKDataTransfer together with the song id.
				Assert.Equal(id + "_" + n, PlayerPrefs.GetString(id + "CurrentRecordNumber"));
				Assert.Equal(id + "_" + n, RKDataTransfer.instance.recordID);
				Assert.Equal(id, RKDataTransfer.instance.songID);
				// A free song loads a scene named after its id, while a download loads Custom.
				Game.LoadedAfterFrame(free ? id : "Custom");
				Record(id + "_" + n, 0);
			}
		}
	}

	[Fact]
	public void J15_SavedRecordReopensWithVoicesAndMix() {
		Game.New();
		Open("RecordsList");
		Assert.True(Game.O("No Records").activeSelf);
		Open("Home");
		// This record is backdated two minutes so that the dl record saved below is newer and
		// lists first.
		Record("rkvitamin30_1", 2);
		Game.OpenDownloadedSong("dl");
		// The microphone delivers 32000 samples of a constant 0.25.
		Host.MicrophoneInput = new float[32000];
		Array.Fill(Host.MicrophoneInput, 0.25f);
		var settings = Game.C<RKSettingsPanel>("Settings Panel");
		// Voice 1 is set to 0.7 with Chorus and voice 2 to 0.3 with Reverb. Music is set to 0.5
		// both times.
		foreach (var (voice, volume, effect) in new[] { (1, 0.7f, "Chorus"), (2, 0.3f, "Reverb") }) {
			Game.Slot(voice);
			Game.TakeToEnd();
			settings.openPanel();
			Host.Frame();
			Game.C<Slider>("Voice Volume").value = volume;
			Game.C<Slider>("Music Volume").value = 0.5f;
			Game.C<Toggle>(effect).isOn = true;
			settings.gameObject.SetActive(false);
		}
		Game.C<RKSyncPanel>("Sync Panel").openPanel();
		Host.Frame();
		// One music nudge and one voice 1 nudge; they are restored below as 0.01 s and 0.07 s.
		Game.Click("Music Forward", Game.C<RKSync>("Music Forward").syncMusic);
		Game.Click("Voice1 Forward", Game.C<RKSync>("Voice1 Forward").syncVoice1);
		Game.C<RKSyncPanel>("Sync Panel").setAndExit();
		var saving = Game.C<RKSavingPanel>("Saving Panel");
		saving.openPanel();
		Host.Frame();
		Game.Click("Saving Panel Confirm", saving.SaveRecord);
		Host.RunUntil(() => Game.O("Saving Panel Done").activeSelf, 1f);
		// Row 1 is the newer dl record and opens into Custom. Row 2 is the older free record and
		// opens its own scene. The last one opened, dl, is the one inspected afterwards.
		foreach (var (i, id, scene) in new[] { (2, "rkvitamin30", "rkvitamin30"), (1, "dl", "Custom") }) {
			Open("RecordsList");
			Assert.Equal("NAME (1) JADEH (0)", T(Row("Record List", 1), 2) + " " + T(Row("Record List", 2), 2));
			Game.Click(Child(Row("Record List", i), 0), Game.C<RKRecordsSeek>("Records").OpenFreeSong);
			Assert.True(Game.O("Waiting").activeSelf);
			Assert.Equal(id, RKDataTransfer.instance.songID);
			Assert.Equal(id + "_1", RKDataTransfer.instance.recordID);
			Game.LoadedAfterFrame(scene);
		}
		AudioSource v1 = Game.C<AudioSource>("Recording Player"), v2 = Game.C<AudioSource>("Recording Player2");
		Host.RunUntil(() => v1.clip != null && v2.clip != null, 1f);
		Assert.Equal(32000, v1.clip.samples);
		Assert.Equal(0.25f, Game.Samples(v2.clip)[100], 3);
		Assert.Equal(new[] { 0.5f, 0.7f, 0.3f }, new[] { Game.C<AudioSource>("Music Player").volume, v1.volume, v2.volume });
		var sync = Game.C<RKSyncData>("Synce Data");
		// Voice 2 was never nudged, so its delay stays 0. Only voice 1 got Chorus, so only its
		// chorus filter is enabled.
		Assert.Equal(new[] { 0.01f, 0.07f, 0f }, new[] { sync.musicDelay, sync.voice1Delay, sync.voice2Delay });
		Assert.Equal(new[] { "Chorus", "Reverb" }, new[] { v1.outputAudioMixerGroup.name, v2.outputAudioMixerGroup.name });
		Assert.True(v1.GetComponent<AudioChorusFilter>().enabled);
		Assert.False(v2.GetComponent<AudioChorusFilter>().enabled);
	}

	[Fact]
	public void J16_DeleteRemovesOnlyTheConfirmedRecord() {
		Game.New();
		Record("rkvitamin30_1", 1);
		Record("rkvitamin30_2", 0);
		Open("RecordsList");
		GameObject panel = Game.O("Delete Record Panel"), newer = Row("Record List", 1), older = Row("Record List", 2);
		// The newer row's delete panel is opened and then closed without confirming. The confirm
		// below applies only to the older row, the last one opened.
		Game.Click(Child(newer, 1), newer.GetComponent<RKDeleteSelectedRecord>().openDeletePanel);
		Assert.True(panel.activeSelf);
		panel.SetActive(false);
		Game.Click(Child(older, 1), older.GetComponent<RKDeleteSelectedRecord>().openDeletePanel);
		Game.C<Button>("Delete Record Confirm").onClick.Invoke();
		Assert.False(panel.activeSelf);
		Assert.False(Directory.Exists(RKDictionary.savePath + "rkvitamin30_1"));
		Assert.True(Directory.Exists(RKDictionary.savePath + "rkvitamin30_2"));
		// A destroyed GameObject converts to false, so the newer row survives and the older row is
		// gone.
		Assert.True(newer);
		Assert.False(older);
	}

	[Fact]
	public void J21_DownloadsListPlaysDeletesAndGoesBack() {
		Game.New();
		Open("DownloadsList");
		Assert.True(Game.O("No Downloads").activeSelf);
		// dl1 is one minute older than dl2, and each download gets one saved record.
		Download("dl1", 1);
		Download("dl2", 0);
		Record("dl1_1", 0);
		Record("dl2_1", 0);
		Open("DownloadsList");
		Assert.False(Game.O("No Downloads").activeSelf);
		GameObject row = Row("Download List", 2);
		Image icon = Child(Child(row, 0), 0).GetComponent<Image>();
		// The newer dl2 is row 1 and dl1 is row 2. Names are shown in upper case.
		Assert.Equal("DL2 NAME DL1 NAME", T(Row("Download List", 1), 2) + " " + T(row, 2));
		var t = Game.C<RKSongTeaserPlayer>("Teaser Player");
		Game.Click(Child(row, 0), t.LoadTeaserDownloaded);
		Assert.True(t.teaserPlayer.isPlaying);
		// The preview plays the whole 2.5 s test song.
		Assert.Equal(2.5f, t.teaserPlayer.clip.length, 1);
		Assert.Same(t.stopSprite, icon.sprite);
		Game.Click(Child(row, 0), t.LoadTeaserDownloaded);
		Assert.False(t.teaserPlayer.isPlaying);
		// A stopped downloaded preview turns its icon blue, unlike the white used for a free song.
		Assert.Equal((Color)new Color32(43, 176, 255, 255), icon.color);
		var del = row.GetComponent<RKDeleteDownloaded>();
		Game.Click(Child(row, 1), del.openDeletePanel);
		// Escape closes the delete panel and deletes nothing.
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.False(del.deletePanel.activeSelf);
		Game.Click(Child(row, 1), del.openDeletePanel);
		// Confirming removes dl1's download folder and its record dl1_1, keeps dl2_1 and destroys
		// the row.
		Game.C<Button>("Delete Download Panel Confirm").onClick.Invoke();
		Assert.False(Directory.Exists(RKDictionary.DownloadPath + "dl1"));
		Assert.False(Directory.Exists(RKDictionary.savePath + "dl1_1"));
		Assert.True(Directory.Exists(RKDictionary.savePath + "dl2_1"));
		Assert.False(row);
		// Both the back button and Escape lead to the store scene.
		foreach (bool esc in new[] { false, true }) {
			Open("DownloadsList");
			if (esc) Host.Press(KeyCode.Escape);
			else Game.C<RKDownloadManager>("Downloads").back();
			Host.RunUntil(() => Application.loadedLevelName == "Bazaarche", 1f);
		}
		// The folder x has no manifest. The child count staying at 2 shows that it adds no row.
		Directory.CreateDirectory(RKDictionary.DownloadPath + "x");
		Open("SongsList");
		row = Row("Downloaded Songs", 1);
		Assert.Equal(2, Game.O("Downloaded Songs").transform.childCount);
		Assert.Equal("DL2 NAME dl2 prod", T(row, 1) + " " + T(row, 2));
		// The row shows the cover texture, which is 3 pixels high.
		Assert.Equal(3, Child(row, 0).GetComponent<RawImage>().texture.height);
		t = Game.C<RKSongTeaserPlayer>("Teaser Player");
		Image rowIcon = Child(Child(row, 3), 0).GetComponent<Image>();
		// Three clicks play, stop and play, so the preview ends up playing. It stops within 2.6 s
		// and its icon reverts.
		for (int i = 0; i < 3; i++) Game.Click(Child(row, 3), t.LoadTeaser);
		Assert.True(t.teaserPlayer.isPlaying);
		Assert.Same(t.stopSprite, rowIcon.sprite);
		Host.Run(2.6f);
		Assert.Same(t.playSprite, rowIcon.sprite);
	}
}
