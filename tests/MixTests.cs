/*
 * Exercises the recording studio on downloaded song s1. Open starts a fresh game, waits for the
 * music clip and returns the record id that prefixes every per-record PlayerPrefs key. Take feeds
 * a 32000-sample ramp to the microphone, issues the record command, optionally runs an action
 * mid-recording and waits for the clip on whichever voice slot is active. Settings and Nudge both
 * advance a frame after acting, so the UI reflects the change. The tests cover volumes, delays and
 * effects, deleting a take, WAV export, lyrics loading, and song logging with the banner.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Fabric.Answers;
using PersianSupportForSilverlight;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MixTests
{
	static GameObject O(string name) { return Game.O(name); }
	static T C<T>(string name) { return Game.C<T>(name); }
	static bool On(string name) { return Game.O(name).activeSelf; }

	static string Open() {
		Game.New();
		Game.OpenDownloadedSong("s1");
		Host.RunUntil(() => C<AudioSource>("Music Player").clip != null, 5);
		Host.Frame();
		return RKDataTransfer.instance.recordID;
	}

	static AudioSource Take(Action whileRecording = null) {
		// The ramp i / 64000 runs from 0 to just under 0.5, so every sample differs and positions
		// in the exported mix can be checked.
		Host.MicrophoneInput = Enumerable.Range(0, 32000).Select(i => i / 64000f).ToArray();
		Game.RecordCommand();
		whileRecording?.Invoke();
		var player = C<AudioSource>(C<RKRecorder>("Recorder").recordingOnVoice2 ? "Recording Player2" : "Recording Player");
		Host.RunUntil(() => player.clip != null, 5);
		return player;
	}

	static void Settings(bool show) {
		if (show) C<RKSettingsPanel>("Settings Panel").openPanel(); else O("Settings Panel").SetActive(false);
		Host.Frame();
	}

	static void Nudge(string button, Action<RKSync> sync) {
		Game.Click(button, () => sync(C<RKSync>(button)));
		Host.Frame();
	}

	[Fact]
	public void J9_VolumesDelaysAndEffectsAreKeptPerRecordAndVoice() {
		string r = Open();
		AudioSource music = C<AudioSource>("Music Player"), voice1 = Take(), voice2 = C<AudioSource>("Recording Player2");
		Settings(true);
		C<Slider>("Music Volume").value = 0.4f;
		C<Slider>("Voice Volume").value = 0.7f;
		// Slider changes reach the players at once and are saved under r plus MusicVol and
		// Voice1Vol.
		Assert.Equal((0.4f, 0.7f), (music.volume, voice1.volume));
		Assert.Equal((0.4f, 0.7f), (PlayerPrefs.GetFloat(r + "MusicVol"), PlayerPrefs.GetFloat(r + "Voice1Vol")));
		Toggle reverb = C<Toggle>("Reverb"), chorus = C<Toggle>("Chorus");
		Image check = C<Image>("Reverb Check");
		reverb.isOn = true;
		Assert.Equal(("Reverb", "Reverb"), (voice1.outputAudioMixerGroup.name, PlayerPrefs.GetString(r + "AssignedEffectForVoice1")));
		Assert.Equal(C<RKEffectOn>("Reverb").colorForOn, check.color);
		reverb.isOn = false;
		// Turning the only effect off clears the mixer group and removes the saved key.
		Assert.False(voice1.outputAudioMixerGroup != null || PlayerPrefs.HasKey(r + "AssignedEffectForVoice1"));
		Assert.Equal(Color.white, check.color);
		reverb.isOn = true;
		chorus.isOn = true;
		// With both toggles on, the saved effect is Chorus, the last one turned on, and the chorus
		// filter is enabled.
		Assert.Equal((true, "Chorus"), (voice1.GetComponent<AudioChorusFilter>().enabled, PlayerPrefs.GetString(r + "AssignedEffectForVoice1")));

		Settings(false);
		// Slot 2 keeps its own state: it starts with no effects, and its volume change leaves
		// voice 1 at 0.7.
		Game.Slot(2);
		Settings(true);
		Assert.False(reverb.isOn || chorus.isOn);
		C<Slider>("Voice Volume").value = 0.3f;
		Assert.Equal((0.3f, 0.7f, 0.3f), (voice2.volume, voice1.volume, PlayerPrefs.GetFloat(r + "Voice2Vol")));
		Assert.Equal("Reverb", voice1.outputAudioMixerGroup.name);
		Settings(false);
		Game.Slot(1);
		// Returning to slot 1 restores both toggles and the 0.7 volume.
		Settings(true);
		Assert.True(reverb.isOn && chorus.isOn);
		Assert.Equal(0.7f, C<Slider>("Voice Volume").value);

		Game.Click("Play", C<Button>("Play").onClick.Invoke);
		Host.Run(0.2f);
		var sync = C<RKSyncPanel>("Sync Panel");
		// Opening the sync panel pauses playback.
		sync.openPanel();
		Assert.True(!music.isPlaying && C<RKPause>("Pause").isPaused);
		Host.Frame();
		// Every back button is disabled while its offset is zero.
		Assert.False(sync.musicB.interactable || sync.voice1B.interactable || sync.voice2B.interactable);
		Nudge("Music Forward", s => s.syncMusic());
		Nudge("Voice2 Forward", s => s.syncVoice2());
		// A music or voice 2 nudge adds 10 ms, which is stored in seconds as 0.01.
		Assert.Equal(("10 ms", "10 ms", 0.01f), (sync.musicOffset.text, sync.voice2Offset.text, PlayerPrefs.GetFloat(r + "voice2Delay")));
		Assert.True(sync.musicB.interactable);
		int steps = 0;
		// A voice 1 step is 70 ms, and forward stops being interactable after two steps at 140 ms.
		// The cap of 20 ends the loop if the button never disables.
		for (; sync.voice1F.interactable && steps < 20; steps++) Nudge("Voice1 Forward", s => s.syncVoice1());
		Assert.Equal((2, "140 ms"), (steps, sync.voice1Offset.text));
		Assert.Equal(0.14f, PlayerPrefs.GetFloat(r + "voice1Delay"), 4);
		for (steps = 0; sync.voice1B.interactable && steps < 20; steps++) Nudge("Voice1 Back", s => s.syncVoice1());
		Assert.Equal((2, "0 ms"), (steps, sync.voice1Offset.text));
		// Reset zeroes every offset, both on screen and in PlayerPrefs.
		Nudge("Sync Reset", s => s.reset());
		Assert.Equal(("0 ms", "0 ms", 0f), (sync.musicOffset.text, sync.voice2Offset.text, PlayerPrefs.GetFloat(r + "voice2Delay")));
		Nudge("Music Forward", s => s.syncMusic());
		Assert.Equal(0.01f, PlayerPrefs.GetFloat(r + "musicDelay"));
		sync.setAndExit();
		// setAndExit unpauses but leaves the music stopped, positioned at the 10 ms music delay.
		Assert.True(!C<RKPause>("Pause").isPaused && !music.isPlaying && !sync.gameObject.activeSelf);
		Assert.Equal(0.01f, music.time);
	}

	[Fact]
	public void J11_DeleteRemovesTheActiveSlotsTake() {
		string r = Open();
		var delete = C<RKDeletePanel>("Delete Panel");
		GameObject notice = O("No Voice");
		// With no take yet, opening delete shows the notice instead of the panel.
		delete.openPanel();
		Assert.True(notice.activeSelf && !delete.gameObject.activeSelf);
		notice.SetActive(false);
		// A delete requested mid-recording opens neither the panel nor the notice.
		AudioSource voice = Take(() => { Host.Run(0.1f); delete.openPanel(); });
		Assert.False(notice.activeSelf || delete.gameObject.activeSelf);
		var saving = C<RKSavingPanel>("Saving Panel");
		saving.openPanel();
		Host.Frame();
		saving.SaveRecord();
		Host.RunUntil(() => On("Saving Panel Done"), 1);
		string file = RKDictionary.savePath + r + "/" + r + "Voice1Record";
		// An empty .rs file is placed next to the saved WAV so the check can confirm that both are
		// removed.
		File.WriteAllText(file + ".rs", "");
		Assert.True(File.Exists(file + ".wav"));

		delete.openPanel();
		Host.Frame();
		Assert.True(On("Delete Panel Confirm") && !On("Delete Panel Progress") && !On("Delete Panel Done"));
		delete.deleteSong();
		// Confirm switches to a progress view, which gives way to the done view within 0.04 s. By
		// then the files are gone and the player's clip is cleared.
		Assert.True(!On("Delete Panel Confirm") && On("Delete Panel Progress"));
		Host.Run(0.04f);
		Assert.True(!On("Delete Panel Progress") && On("Delete Panel Done"));
		Assert.False(File.Exists(file + ".wav") || File.Exists(file + ".rs"));
		Assert.Null(voice.clip);
	}

	static int I16(byte[] b, int at) { return BitConverter.ToInt16(b, at); }

	/// <summary>
	/// Reads the first-channel sample at a time in seconds, or 0 past the end. For example, 1 s at
	/// 48000 Hz reads frame 48000.
	/// </summary>
	static float At(AudioClip clip, double seconds) {
		float[] data = Game.Samples(clip);
		int i = (int)(seconds * clip.frequency);
		return i < clip.samples ? data[i * clip.channels] : 0f;
	}

	[Fact]
	public void J12_ExportSavesTheMixAtSixTenthsGain() {
		Open();
		AudioSource voice = Take(), music = C<AudioSource>("Music Player");
		Settings(true);
		C<Slider>("Music Volume").value = 0.5f;
		C<Slider>("Voice Volume").value = 0.8f;
		Settings(false);
		Game.Click("Play", C<Button>("Play").onClick.Invoke);
		Host.Run(0.5f);
		var export = C<RKExportWav>("Exporter");
		Game.Click("Export Button", export.Openpanels);
		// Export hides the menu and shows the start stage, not the process stage.
		Assert.True(!On("Menu") && On("Save To Memory") && On("Export Start") && !On("Export Process"));
		string name = C<InputField>("Export File Name").text;
		Assert.Equal(PlayerPrefs.GetString("s1SongName").ToUpper() + " Rap Star", name);

		export.startExporting();
		Text status = C<Text>("Export Status");
		// The status text is non-empty and does not begin with U+200F.
		Assert.True(On("Export Process") && status.text != "" && status.text[0] != '\u200F');
		string temp = Path.Combine(Game.Data, "build", "record1.wav");
		byte[] raw;
		// The temporary file is opened with delete sharing, so the exporter can still remove it.
		// The open handle keeps its bytes readable after export finishes.
		using (var held = new FileStream(temp, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)) {
			Host.RunUntil(() => On("Export Finish"), 5);
			raw = new byte[held.Length];
			held.ReadExactly(raw);
		}
		Assert.False(File.Exists(temp));
		// The temporary header is format 3, IEEE float, at 32 bits. The RIFF size is the length
		// minus 8 and the data size is the length minus 44.
		Assert.Equal((3, 32), (I16(raw, 20), I16(raw, 34)));
		Assert.Equal((raw.Length - 8, raw.Length - 44), (BitConverter.ToInt32(raw, 4), BitConverter.ToInt32(raw, 40)));
		Assert.True(status.text != "" && status.text[0] != '\u200F');

		string path = Path.Combine(Game.Data, "external", "files") + "/Rap Star/" + name + ".wav";
		Assert.Equal(path, C<Text>("Export Path").text);
		byte[] wav = File.ReadAllBytes(path);
		// The saved file is PCM, stereo, 48000 Hz and 16-bit.
		Assert.Equal((1, 2, 48000, 16), (I16(wav, 20), I16(wav, 22), BitConverter.ToInt32(wav, 24), I16(wav, 34)));
		// The header is written over the first 11 captured floats, so frame k holds the mix at k + 5.
		foreach (int k in new[] { 700, 20000, 47000, 80000, 110000 }) {
			// Each stereo 16-bit frame takes 4 bytes, so frame k starts at byte 44 + 4k. For k =
			// 700, the time read is 705 / 48000, about 0.0147 s.
			double t = (k + 5) / 48000.0;
			float mix = At(music.clip, t) * 0.5f + At(voice.clip, t) * 0.8f;
			Assert.Equal(0.6f * mix, I16(wav, 44 + k * 4) / 32767f, 0.01f);
		}
	}

	[Fact]
	public void J13_LyricsComeFromTheServerOrSayWhyNot() {
		Open();
		string bucket = Path.Combine(Game.Data, "bucket"), song = bucket + "/lyrics/s1", fallback = bucket + "/lyrics/default";
		Directory.CreateDirectory(bucket + "/lyrics");
		// The lyrics are stored with a UTF-8 byte order mark.
		const string text = "سلام دنیا\nrap 2";
		File.WriteAllBytes(song, Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(text)).ToArray());
		var lyrics = C<RKLyrics>("Lyrics Control");
		using (var server = new StorageServer(bucket)) {
			// Lyrics are fetched from a local server that serves the bucket folder.
			RKDictionary.storageAddress = server.Address;
			lyrics.tryLoad();
			Host.RunUntil(() => On("Lyrics"));
			Assert.Equal(new PersianMaker().ToPersian(text).Substring(1), C<Text>("Lyrics Text").text);
			Assert.Equal((C<Text>("Song Name").text, C<Text>("Producer").text), (C<Text>("Lyrics Title").text, C<Text>("Lyrics Composer").text));
			Assert.NotEqual("", C<Text>("Lyrics Title").text);
			// A song-specific file yields the lyrics, a default file alone yields the suggestion
			// view, and no file at all yields the server error with the waiting view hidden.
			File.Move(song, fallback);
			lyrics.tryLoad();
			Host.RunUntil(() => On("Lyrics Suggest"));
			Assert.False(On("Lyrics Server Error"));
			File.Delete(fallback);
			lyrics.tryLoad();
			Host.RunUntil(() => On("Lyrics Server Error"));
			Assert.False(On("Lyrics Waiting"));
		}
		lyrics.OpenTele();
		Assert.StartsWith("tg://resolve?domain=", Host.OpenedUrls.Single());
	}

	[Fact]
	public void J14_StudioLogsTheSongAndShowsTheBannerUnlessAdsDisabled() {
		// Runs twice: plainly, and again after a paid starter purchase sets Ads Disabled. The song
		// is logged either way, but the banner shows only when ads are not disabled.
		foreach (bool disabled in new[] { false, true }) {
			Game.New();
			AdadPlugin.BannerShown = false;
			if (disabled) {
				Host.Load("Home");
				Host.Frame();
				SoomlaStore.MarketPays = true;
				StoreInventory.BuyItem(LocalStoreAssets.STARTER_ID);
				SoomlaStore.MarketPays = false;
			}
			Game.OpenDownloadedSong("s1");
			Host.Frame();
			var logged = Answers.Logged.Single(e => e.Key == "Most Recorded Song").Value;
			Assert.Equal((PlayerPrefs.GetString("s1SongName"), "s1"), (logged["Song Name"], logged["Song ID"]));
			Assert.Equal(!disabled, AdadPlugin.BannerShown);
		}
	}
}
