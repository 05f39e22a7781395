// The world builder that every test shares: a fresh data folder, the scenes as the game holds them, and the
// objects they hold, found by name.
using System;
using System.Collections.Generic;
using System.IO;
using Fabric.Answers;
using Fabric.Internal;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static partial class Game
{
	/// <summary>
	/// Named by process id, so two test processes never share one data folder.
	/// </summary>
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "rap-star-tests-" + Environment.ProcessId);
	public static readonly string TestData = Path.Combine(AppContext.BaseDirectory, "Data");
	/// <summary>
	/// Maps each name to the last object made with it; a later Obj with the same name replaces the
	/// entry, and Restart empties the map so no name from an earlier world remains.
	/// </summary>
	static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
	/// <summary>
	/// Each id is at once a scene name, the name of a button in SongsList and a clip under "Free
	/// Songs/" in resources.
	/// </summary>
	static readonly string[] freeSongs = { "rkdelnevesht", "rkfaghatyerahe", "rkfardarimisazim", "rkhashiebazi", "rknakonibavar", "rktehranmaserati", "rkvitamin30" };

	// A new install: an empty data folder.
	public static void New() {
		// The folder is deleted with all its contents, so nothing saved by an earlier test is
		// still there.
		if (Directory.Exists(Data)) Directory.Delete(Data, true);
		Directory.CreateDirectory(Data);
		Restart();
	}

	// The app started again on the same data folder.
	public static void Restart() {
		Host.Reset(Data);
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "src", "Resources"))) dir = Path.GetDirectoryName(dir);
		Host.ResourcesFolder = Path.Combine(dir, "src", "Resources");
		// Requests go to a loopback address instead of a remote host.
		RKDictionary.storageAddress = "http://127.0.0.1:1/";
		// These statics survive between tests, so they are reset here; the assembly attribute
		// above runs tests one at a time for the same reason.
		Answers.Logged.Clear();
		SoomlaStore.MarketPays = false;
		named.Clear();
		// Each scene is registered by name with the method that builds it; "Custom" builds the
		// studio with no clip.
		Host.Scene("Home", Home);
		Host.Scene("SongsList", SongsList);
		Host.Scene("RecordsList", RecordsList);
		Host.Scene("Custom", () => Studio(null));
		// A foreach variable is new on each pass, so each lambda builds the studio for its own
		// song, not for the last id.
		foreach (string id in freeSongs) Host.Scene(id, () => Studio(id));
		// These are partial methods; if no test file implements one, calling it does nothing.
		StoreScenes();
		BuyScenes();
		DownloadScenes();
	}

	// Each registers its screens with Host.Scene, in the file of the tests that use them.
	static partial void StoreScenes();
	static partial void BuyScenes();
	static partial void DownloadScenes();

	/// <summary>
	/// O throws KeyNotFoundException for a name that was never made; C asks that object for its
	/// component.
	/// </summary>
	public static GameObject O(string name) { return named[name]; }
	public static T C<T>(string name) { return named[name].GetComponent<T>(); }

	// An object as a scene holds it, active, under a parent.
	public static GameObject Obj(string name, GameObject parent, params Type[] components) {
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent.transform);
		// Registered before any hiding, so Panel objects can be found by name as well.
		named[name] = go;
		return go;
	}

	// An object that the scene holds hidden until a script shows it.
	public static GameObject Panel(string name, GameObject parent, params Type[] components) {
		GameObject go = Obj(name, parent, components);
		go.SetActive(false);
		return go;
	}

	public static void Click(GameObject clicked, Action handler) { Host.Click(clicked, handler); }

	public static void Click(string clicked, Action handler) { Host.Click(O(clicked), handler); }

	public static void Frames(int count) { for (int i = 0; i < count; i++) Host.Frame(); }

	/// <summary>
	/// A scene change shows only after the next frame, so the name is checked after one Host.Frame.
	/// </summary>
	public static void LoadedAfterFrame(string scene) {
		Host.Frame();
		Assert.Equal(scene, Application.loadedLevelName);
	}

	// A button: its frame and its symbol are the children 0 and 1.
	static GameObject Button(string name, GameObject parent, params Type[] components) {
		GameObject go = Obj(name, parent, components);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		Obj(name + " Frame", go, typeof(Image));
		Obj(name + " Symbol", go, typeof(Image));
		return go;
	}

	static void Home() {
		var general = Obj("GeneralFunctions", null, typeof(GeneralFunctions)).GetComponent<GeneralFunctions>();
		// The four panels under GeneralFunctions start hidden, as the scene holds them.
		general.GrayPanel = Panel("Gray Panel", general.gameObject, typeof(Image));
		general.WhitePanel = Panel("White Panel", general.gameObject, typeof(Image));
		general.loadingCircle = Panel("Loading Circle", general.gameObject, typeof(Image));
		general.loadingText = Panel("Loading Text", general.gameObject, typeof(Text));
		Obj("Fabric", null, typeof(FabricInit));
		Obj("Load Fade", null, typeof(RKLoadFade));
		GameObject timeCheck = Obj("TimeCheck", null, typeof(RKTimeLimiter));
		timeCheck.GetComponent<RKTimeLimiter>().timeChangedWarning = Panel("Time Changed Warning", timeCheck);
		var hints = Obj("Footer", null, typeof(RKTextShow)).GetComponent<RKTextShow>();
		hints.rate = Obj("Rate", hints.gameObject);
		hints.share = Obj("Share", hints.gameObject);
		hints.telegram = Obj("Telegram", hints.gameObject);
		hints.instagram = Obj("Instagram", hints.gameObject);
		// The four hint texts start hidden and are named after their buttons, such as "Rate Text"
		// for "Rate".
		hints.rateText = Panel("Rate Text", hints.gameObject);
		hints.shareText = Panel("Share Text", hints.gameObject);
		hints.telegramText = Panel("Telegram Text", hints.gameObject);
		hints.instagramText = Panel("Instagram Text", hints.gameObject);
		Panel("Beatup Panel", null, typeof(RKPanelControl));
	}

	// The screens that lists share: the data kept between scenes, the fade and the back key.
	static void ListScreen() {
		Obj("Data Transfer", null, typeof(RKDataTransfer));
		Obj("Load Fade", null, typeof(RKLoadFade));
		Obj("Back", null, typeof(RKBackStack));
	}

	static void SongsList() {
		ListScreen();
		var teaser = Obj("Teaser Player", null, typeof(AudioSource), typeof(RKSongTeaserPlayer)).GetComponent<RKSongTeaserPlayer>();
		// The teaser plays through the AudioSource on its own object.
		teaser.teaserPlayer = teaser.GetComponent<AudioSource>();
		teaser.playSprite = new Sprite();
		teaser.stopSprite = new Sprite();
		var opening = Obj("Opening", null, typeof(RKOpeningEvent)).GetComponent<RKOpeningEvent>();
		opening.waitingState = Panel("Waiting", null);
		opening.newRecordWarning = Panel("New Record Warning", null);
		opening.newRecordWarningdl = Panel("New Record Warning dl", null);
		// The back key closes these two warnings.
		C<RKBackStack>("Back").panels = new[] { opening.newRecordWarning, opening.newRecordWarningdl };
		// Each warning gets three children named after it, such as "New Record Warning Cancel".
		foreach (GameObject warning in new[] { opening.newRecordWarning, opening.newRecordWarningdl }) {
			Obj(warning.name + " Title", warning, typeof(Text));
			Obj(warning.name + " Cancel", warning, typeof(Button));
			Obj(warning.name + " Confirm", warning, typeof(Button));
		}
		GameObject free = Obj("Free Songs", null);
		// One button per free song, named by its id, with an "<id> Icon" child.
		foreach (string id in freeSongs) {
			GameObject button = Obj(id, free, typeof(Button));
			Obj(id + " Icon", button, typeof(Image));
		}
		// A hidden row under "Downloaded Songs" that RKLoadList gets as customObj; its children
		// are the cover, name, producer, play button with icon, and record button.
		GameObject row = Panel("Song Row", Obj("Downloaded Songs", null), typeof(RKSongDataKeeper));
		Obj("Row Cover", row, typeof(RawImage));
		Obj("Row Name", row, typeof(Text));
		Obj("Row Producer", row, typeof(Text));
		Obj("Row Icon", Obj("Row Play", row, typeof(Button)), typeof(Image));
		Obj("Row Record", row, typeof(Button));
		Obj("Load List", null, typeof(RKLoadList)).GetComponent<RKLoadList>().customObj = row;
	}

	static void RecordsList() {
		ListScreen();
		var seek = Obj("Records", null, typeof(RKRecordsSeek)).GetComponent<RKRecordsSeek>();
		seek.waitingState = Panel("Waiting", null);
		seek.noRecords = Panel("No Records", null);
		// A hidden record row under "Record List", given to RKRecordsSeek as refObj, with open,
		// delete and name children.
		seek.refObj = Panel("Record Row", Obj("Record List", null), typeof(RKRecordID), typeof(RKDeleteSelectedRecord));
		Obj("Record Open", seek.refObj, typeof(Button));
		Obj("Record Delete", seek.refObj, typeof(Button));
		Obj("Record Name", seek.refObj, typeof(Text));
		GameObject delete = Panel("Delete Record Panel", null);
		Obj("Delete Record Title", delete, typeof(Text));
		Obj("Delete Record Cancel", delete, typeof(Button));
		Obj("Delete Record Confirm", delete, typeof(Button));
		// Every record row deletes through the one shared "Delete Record Panel".
		seek.refObj.GetComponent<RKDeleteSelectedRecord>().deletePanel = delete;
	}

	// The recording studio: a free song's own scene holds its clip; Custom loads a downloaded song.
	static void Studio(string freeSong) {
		var music = Obj("Music Player", null, typeof(AudioSource)).GetComponent<AudioSource>();
		// A free song's clip comes from resources under "Free Songs/<id>"; in Custom the clip
		// stays null here.
		if (freeSong != null) music.clip = Resources.Load<AudioClip>("Free Songs/" + freeSong);
		var voice1 = Obj("Recording Player", null, typeof(AudioSource), typeof(AudioChorusFilter)).GetComponent<AudioSource>();
		var voice2 = Obj("Recording Player2", null, typeof(AudioSource), typeof(AudioChorusFilter)).GetComponent<AudioSource>();
		// The chained assignment turns off both chorus filters at the start.
		voice1.GetComponent<AudioChorusFilter>().enabled = voice2.GetComponent<AudioChorusFilter>().enabled = false;
		Obj("Synce Data", null, typeof(RKSyncData));
		var songName = Obj("Song Name", null, typeof(Text)).GetComponent<Text>();
		var producer = Obj("Producer", null, typeof(Text)).GetComponent<Text>();
		Button("Play", null, typeof(RKPlay));
		Button("Pause", null, typeof(RKPause));
		Button("Stop", null, typeof(RKStop));
		var recorder = Button("Recorder", null, typeof(RKRecorder)).GetComponent<RKRecorder>();
		Obj("Record Bar", recorder.gameObject, typeof(Image));
		recorder.state = Obj("Voice State", null, typeof(Text)).GetComponent<Text>();
		recorder.recordingPanel = Panel("Recording Panel", null, typeof(RKRecordingPanel));
		recorder.recordingFinishPanel = Panel("Recording Finish Panel", null, typeof(RKRecordingPanel));
		Obj("Slider", null, typeof(Slider), typeof(RKSlider));
		Obj("Timer", null, typeof(Text), typeof(RKTimer));
		// Only the Custom scene has a loader, which fills in the song name, producer, music
		// player, cover and loading view.
		if (freeSong == null) {
			var load = Obj("Loader", null, typeof(RKCustomLoad)).GetComponent<RKCustomLoad>();
			load.songName = songName;
			load.producer = producer;
			load.musicPlayer = music;
			load.songImage = Obj("Cover", null, typeof(RawImage)).GetComponent<RawImage>();
			load.loading = Obj("Loading", null, typeof(Image), typeof(RKFadeOut));
			Obj("Loading Dim", load.loading, typeof(Image));
			// Both loading fades start disabled, the circle's here and the outer one's below.
			Obj("Loading Circle", load.loading, typeof(Image), typeof(RKFadeOut)).GetComponent<RKFadeOut>().enabled = false;
			load.loading.GetComponent<RKFadeOut>().enabled = false;
		}
		// Reverb is index 0 and Chorus index 1; the Reverb toggle further down takes index 0, so
		// the order must not change.
		Obj("Load Event", null, typeof(RKLoadEvent)).GetComponent<RKLoadEvent>().mixerGroups = new[] { new AudioMixerGroup("Reverb"), new AudioMixerGroup("Chorus") };
		Obj("Ads", null, typeof(RKAds));
		var lyrics = Obj("Lyrics Control", null, typeof(RKLyrics)).GetComponent<RKLyrics>();
		lyrics.waiting = Panel("Lyrics Waiting", null);
		lyrics.serverError = Panel("Lyrics Server Error", null);
		lyrics.suggest = Panel("Lyrics Suggest", null);
		lyrics.lyrics = Panel("Lyrics", null);
		lyrics.title = songName;
		lyrics.composer = producer;
		Obj("Lyrics Title", lyrics.lyrics, typeof(Text));
		Obj("Lyrics Composer", lyrics.lyrics, typeof(Text));
		Obj("Lyrics Text", Obj("Lyrics Scroll", lyrics.lyrics), typeof(Text));
		var records = Panel("Records Panel", null, typeof(RKRecordsPanel)).GetComponent<RKRecordsPanel>();
		records.voice1 = Obj("Voice1 Toggle", records.gameObject, typeof(Toggle)).GetComponent<Toggle>();
		records.voice2 = Obj("Voice2 Toggle", records.gameObject, typeof(Toggle)).GetComponent<Toggle>();
		var settings = Panel("Settings Panel", null, typeof(RKSettingsPanel)).GetComponent<RKSettingsPanel>();
		settings.state = Obj("Settings State", settings.gameObject, typeof(Text)).GetComponent<Text>();
		settings.stateImage = Obj("Settings State Image", settings.gameObject, typeof(Image)).GetComponent<Image>();
		settings.fillArea = Obj("Settings Fill", settings.gameObject, typeof(Image)).GetComponent<Image>();
		Obj("Music Volume", settings.gameObject, typeof(Slider), typeof(RKVolumeControl));
		Obj("Voice Volume", settings.gameObject, typeof(Slider), typeof(RKVolumeControl)).GetComponent<RKVolumeControl>().isForVoice = true;
		foreach (string effect in new[] { "Reverb", "Chorus" }) {
			// Chorus gets RKChorusEffect, Reverb gets RKEffectOn; each toggle has a background and
			// a check child.
			GameObject toggle = Obj(effect, settings.gameObject, typeof(Toggle), effect == "Chorus" ? typeof(RKChorusEffect) : typeof(RKEffectOn));
			Obj(effect + " Background", toggle, typeof(Image));
			Obj(effect + " Check", toggle, typeof(Image));
		}
		// Needs "Load Event" to be made already, since O looks it up by name.
		C<RKEffectOn>("Reverb").EffectGroup = O("Load Event").GetComponent<RKLoadEvent>().mixerGroups[0];
		var sync = Panel("Sync Panel", null, typeof(RKSyncPanel)).GetComponent<RKSyncPanel>();
		sync.musicOffset = Obj("Music Offset", sync.gameObject, typeof(Text)).GetComponent<Text>();
		sync.voice1Offset = Obj("Voice1 Offset", sync.gameObject, typeof(Text)).GetComponent<Text>();
		sync.voice2Offset = Obj("Voice2 Offset", sync.gameObject, typeof(Text)).GetComponent<Text>();
		// Music and voice 2 move by 0.01 a press, voice 1 by 0.07; "Sync Reset" uses 0 and is not
		// kept on the panel.
		sync.musicF = SyncButton("Music Forward", 0.01f);
		sync.musicB = SyncButton("Music Back", -0.01f);
		sync.voice1F = SyncButton("Voice1 Forward", 0.07f);
		sync.voice1B = SyncButton("Voice1 Back", -0.07f);
		sync.voice2F = SyncButton("Voice2 Forward", 0.01f);
		sync.voice2B = SyncButton("Voice2 Back", -0.01f);
		SyncButton("Sync Reset", 0f);
		var saving = Panel("Saving Panel", null, typeof(RKSavingPanel)).GetComponent<RKSavingPanel>();
		saving.recordingPlayer = voice1;
		saving.recordingPlayer2 = voice2;
		saving.noVoicePanel = Panel("No Voice", null);
		var delete = Panel("Delete Panel", null, typeof(RKDeletePanel)).GetComponent<RKDeletePanel>();
		delete.recorderBtn = recorder.gameObject;
		delete.recordingPlayer = voice1;
		delete.recordingPlayer2 = voice2;
		// The delete panel shares the saving panel's "No Voice" panel.
		delete.noVoicePanel = saving.noVoicePanel;
		foreach (GameObject panel in new[] { saving.gameObject, delete.gameObject })
			foreach (string view in new[] { " Prompt", " Confirm", " Progress", " Done" }) Panel(panel.name + view, panel);
		GameObject memory = Panel("Save To Memory", null);
		// The export button sits two levels down, under "Menu" and "Menu Buttons".
		Obj("Export Button", Obj("Menu Buttons", Obj("Menu", null)), typeof(Button));
		Obj("Memory Title", memory);
		GameObject start = Obj("Export Start", memory);
		// Makes "Export Start Title", "Export Start Hint" and "Export Start Button" under the
		// start view.
		foreach (string part in new[] { " Title", " Hint", " Button" }) Obj("Export Start" + part, start);
		Obj("Export File Name", start, typeof(InputField));
		GameObject process = Obj("Export Process", memory);
		Obj("Export Status", process, typeof(Text));
		Obj("Export Overall Bar", Obj("Export Overall", process), typeof(Image));
		GameObject musicBar = Obj("Export Music", process);
		Obj("Export Music Bar", musicBar, typeof(Image));
		Obj("Export Percent", musicBar, typeof(Text));
		GameObject finish = Obj("Export Finish", memory);
		Obj("Export Finish Title", finish, typeof(Text));
		Obj("Export Path", finish, typeof(Text));
		// The exporter gets the hidden "Save To Memory" panel with its start, process and finish
		// views.
		Obj("Exporter", null, typeof(RKExportWav)).GetComponent<RKExportWav>().saveToMemory = memory;
	}

	/// <summary>
	/// Needs "Sync Panel" to be made first, because O finds the parent by name; returns the Button
	/// so that RKSyncPanel can hold it.
	/// </summary>
	static Button SyncButton(string name, float offset) {
		GameObject button = Obj(name, O("Sync Panel"), typeof(Button), typeof(RKSync));
		button.GetComponent<RKSync>().offset = offset;
		return button.GetComponent<Button>();
	}
}
