/*
 * Gives Game helpers that put a downloaded song on disk and in PlayerPrefs, open it from SongsList
 * into the Custom studio, and work the recorder, voice slots and buttons through their panels. The
 * tests use these helpers to check loading, playback offsets, microphone recording into slots, and
 * WAV saving. OpenDownloadedSong must run first because it loads the studio scene. The microphone
 * signal is set through Host.MicrophoneInput before a take starts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static partial class Game
{
	public static void OpenDownloadedSong(string id) {
		// Uses the same layout J20's download produces: a folder per id holding <id>.mp3, front
		// and a manifest, plus the Downloaded and SongName PlayerPrefs entries.
		string dir = RKDictionary.DownloadPath + id + "/";
		Directory.CreateDirectory(dir);
		File.Copy(Path.Combine(TestData, "song.mp3"), dir + id + ".mp3");
		File.Copy(Path.Combine(TestData, "cover.png"), dir + "front");
		File.WriteAllText(dir + "manifest", "name|producer");
		PlayerPrefs.SetInt(id + "Downloaded", 1);
		PlayerPrefs.SetString(id + "SongName", "name");
		Host.Load("SongsList");
		Host.Frame();
		Transform list = O("Song Row").transform.parent;
		// Only the row whose object is named after the id is clicked, on its fifth child.
		for (int i = 0; i < list.childCount; i++)
			if (list.GetChild(i).gameObject.name == id) Click(list.GetChild(i).GetChild(4).gameObject, C<RKOpeningEvent>("Opening").checkForPreRecord2);
		LoadedAfterFrame("Custom");
		// Waits up to a second for the studio's music clip to load.
		Host.RunUntil(() => C<AudioSource>("Music Player").clip != null, 1f);
	}

	// A button whose script listens to its click.
	public static void Press(string button) { Click(button, C<Button>(button).onClick.Invoke); }

	/// <summary>
	/// Any voice other than 2 selects slot 1.
	/// </summary>
	public static void Slot(int voice) {
		var records = C<RKRecordsPanel>("Records Panel");
		records.openPanel();
		Host.Frame();
		Click("Voice" + voice + " Toggle", voice == 2 ? records.switchtoVoice2 : records.switchtoVoice1);
		records.closePanel();
	}

	// Starts or stops a take through the recorder's panels.
	public static void RecordCommand() {
		// Which panel is expected is chosen before the press: the start panel when the microphone
		// is idle, and the finish panel while it is recording.
		string panel = Microphone.IsRecording(null) ? "Recording Finish Panel" : "Recording Panel";
		Press("Recorder");
		Assert.True(O(panel).activeSelf);
		Host.Frame();
		Click(panel, C<RKRecordingPanel>(panel).recordNow);
		Assert.False(O(panel).activeSelf);
	}

	// A clip's interleaved samples.
	public static float[] Samples(AudioClip clip) {
		// One float per channel per sample, so a mono 32000-sample clip gives 32000 values.
		var samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);
		return samples;
	}

	public static void TakeToEnd() {
		RecordCommand();
		// A take runs until the music stops, for at most 4 seconds.
		Host.RunUntil(() => !C<AudioSource>("Music Player").isPlaying, 4f);
		Host.Frame();
	}
}

public class StudioTests
{
	static AudioSource Player(string name) { return Game.C<AudioSource>(name); }

	static Color Colour(string button) { return Game.C<Image>(button).color; }

	/// <summary>
	/// 40000 samples, which is 2.5 seconds at the 16000 Hz the recorder uses and matches the test
	/// song's length.
	/// </summary>
	static float[] Signal(float amplitude) { return Enumerable.Range(0, 40000).Select(i => amplitude * (float)Math.Sin(i * 0.05)).ToArray(); }


	[Fact]
	public void J6_StudioLoadsTheDownloadedSong() {
		Game.New();
		Game.OpenDownloadedSong("song1");
		Assert.Equal("NAME", Game.C<Text>("Song Name").text);
		Assert.Equal("producer", Game.C<Text>("Producer").text);
		Texture cover = Game.C<RawImage>("Cover").texture;
		Assert.Equal((4, 3), (cover.width, cover.height));
		Assert.Equal(2.5f, Player("Music Player").clip.length, 0.1f);
		Assert.True(Game.C<RKFadeOut>("Loading").enabled && Game.C<RKFadeOut>("Loading Circle").enabled);
		Host.Run(1f);
		// The timer shows whole seconds, so the 2.5-second clip reads as 00 : 02.
		Assert.Equal("00 : 00 / 00 : 02", Game.C<Text>("Timer").text);
		Assert.Equal(0f, Game.C<CanvasRenderer>("Loading").GetAlpha());
		// The Loading overlay has faded out by one second but is still active; it deactivates
		// within the next 0.8 seconds.
		Assert.True(Game.O("Loading").activeSelf);
		Host.Run(0.8f);
		Assert.False(Game.O("Loading").activeSelf);
	}

	[Fact]
	public void J7_PlayPauseStopAndSeekKeepTheOffsets() {
		Game.New();
		Game.OpenDownloadedSong("song1");
		AudioSource music = Player("Music Player"), voice = Player("Recording Player");
		var sync = Game.C<RKSyncData>("Synce Data");
		var pause = Game.C<RKPause>("Pause");
		var slider = Game.C<Slider>("Slider");
		Color pressed = Game.C<Button>("Play").colors.pressedColor;
		// A take is recorded first so the voice player has a clip, and pause and stop do not halt
		// the music during recording.
		Game.RecordCommand();
		Game.Press("Pause");
		Game.Press("Stop");
		Assert.True(music.isPlaying && !pause.isPaused);
		Host.RunUntil(() => !music.isPlaying, 3f);
		Host.Frame();
		Assert.NotNull(voice.clip);
		Game.C<RKSyncPanel>("Sync Panel").openPanel();
		Host.Frame();
		for (int i = 0; i < 5; i++) Game.Click("Music Forward", Game.C<RKSync>("Music Forward").syncMusic);
		for (int i = 0; i < 2; i++) Game.Click("Voice1 Forward", Game.C<RKSync>("Voice1 Forward").syncVoice1);
		Game.C<RKSyncPanel>("Sync Panel").setAndExit();

		Game.Press("Play");
		Assert.True(music.isPlaying && voice.isPlaying && !Player("Recording Player2").isPlaying);
		// Play starts each source at its sync delay, after five music and two voice forward steps.
		Assert.Equal((sync.musicDelay, sync.voice1Delay), (music.time, voice.time));
		Assert.Equal(pressed, Colour("Play"));
		Host.Run(0.5f);
		Game.Press("Pause");
		Assert.True(pause.isPaused && !music.isPlaying && !voice.isPlaying);
		Assert.Equal((Color.white, pressed), (Colour("Play"), Colour("Pause")));
		Host.Frame();
		// The slider shows progress from the music delay: (time - musicDelay) / length.
		Assert.Equal((music.time - sync.musicDelay) / music.clip.length, slider.normalizedValue, 1e-4f);
		Game.Press("Play");
		Assert.True(!pause.isPaused && music.isPlaying && voice.isPlaying);
		Assert.Equal((pressed, Color.white), (Colour("Play"), Colour("Pause")));

		var seek = Game.C<RKSlider>("Slider");
		seek.changeTimeOfPlay();
		slider.normalizedValue = 0.2f;
		seek.playAtTime();
		// Seeking to 0.2 puts the music at 0.2 × length + musicDelay, and the voice keeps its
		// offset from the music.
		Assert.Equal(0.2f * music.clip.length + sync.musicDelay, music.time, 1e-4f);
		Assert.Equal(sync.voice1Delay - sync.musicDelay, voice.time - music.time, 1e-4f);

		Game.Press("Stop");
		Assert.False(music.isPlaying || voice.isPlaying);
		Assert.Equal((sync.musicDelay, sync.voice1Delay), (music.time, voice.time));
		Assert.Equal(Color.white, Colour("Play"));

		Game.Press("Play");
		Host.RunUntil(() => !music.isPlaying, 3f);
		Host.Frame();
		// Playing to the end leaves the music time at 0, unlike Stop, which returns both sources
		// to their delays.
		Assert.Equal(0f, music.time);
		Assert.Equal(Color.white, Colour("Play"));
	}

	[Fact]
	public void J8_RecordsTheMicrophoneIntoTheChosenSlot() {
		Game.New();
		Game.OpenDownloadedSong("song1");
		float[] mic = Signal(0.5f);
		Host.MicrophoneInput = mic;
		AudioSource music = Player("Music Player"), voice = Player("Recording Player");
		var recorder = Game.C<RKRecorder>("Recorder");
		var settings = Game.C<RKSettingsPanel>("Settings Panel");
		var bar = Game.C<Image>("Record Bar");
		// Slot 2 is chosen before slot 1, so the take below goes to voice 1.
		foreach (int slot in new[] { 2, 1 }) {
			Game.Slot(slot);
			Host.Frame();
			Assert.Equal(slot == 2, recorder.recordingOnVoice2);
			Assert.Equal("VOICE" + slot, recorder.state.text);
			settings.openPanel();
			Assert.Equal("VOICE " + slot, settings.state.text);
			settings.gameObject.SetActive(false);
		}

		Game.RecordCommand();
		Assert.True(Microphone.IsRecording(null) && music.isPlaying);
		// The record clip is 32000 samples at 16000 Hz, so two seconds long.
		Assert.Equal((16000, 32000), (recorder.recordClip.frequency, recorder.recordClip.samples));
		Host.Run(1f);
		Assert.Equal(music.time / music.clip.length, bar.fillAmount, 0.01f);
		Game.RecordCommand();
		Assert.False(Microphone.IsRecording(null) || music.isPlaying);
		Assert.Same(recorder.recordClip, voice.clip);
		// Stopping after one second keeps the first 16000 samples of the signal.
		Assert.Equal(mic[..16000], Game.Samples(voice.clip)[..16000]);
		Host.Frame();
		Assert.Equal(1f, bar.fillAmount);

		Game.RecordCommand();
		// A new take clears the voice clip. Recording stops by itself after the clip's two seconds
		// while the music plays on.
		Assert.Null(voice.clip);
		Host.RunUntil(() => !Microphone.IsRecording(null), 3f);
		Assert.True(music.isPlaying);
		Host.RunUntil(() => !music.isPlaying, 1f);
		Host.Frame();
		Assert.Same(recorder.recordClip, voice.clip);
		Assert.Equal(mic[..32000], Game.Samples(voice.clip));
		// Switching to slot 2 leaves Recording Player2 empty and resets the bar.
		Game.Slot(2);
		Game.Frames(3);
		Assert.Null(Player("Recording Player2").clip);
		Assert.Same(recorder.recordClip, voice.clip);
		Assert.Equal(0f, bar.fillAmount);

		Host.Load("SongsList");
		Host.Frame();
		Game.Click("rkfardarimisazim", Game.C<RKOpeningEvent>("Opening").checkForPreRecord);
		Game.LoadedAfterFrame("rkfardarimisazim");
		Host.Frame();
		Game.TakeToEnd();
		// A take started through rkfardarimisazim gives a 48000-sample clip whose first 40000
		// samples are the whole signal.
		Assert.Equal(48000, Player("Recording Player").clip.samples);
		Assert.Equal(mic, Game.Samples(Player("Recording Player").clip)[..40000]);
	}

	[Fact]
	public void J10_SavesEachTakeAsWav() {
		Game.New();
		Game.OpenDownloadedSong("song1");
		var saving = Game.C<RKSavingPanel>("Saving Panel");
		saving.openPanel();
		// With no take, saving shows No Voice instead of the panel.
		Assert.True(Game.O("No Voice").activeSelf);
		Assert.False(saving.gameObject.activeSelf);
		float[][] mic = { Signal(0.5f), Signal(-0.8f) };
		Func<int, string> wav = voice => RKDictionary.savePath + "song1_1/song1_1Voice" + voice + "Record.wav";
		for (int voice = 1; voice <= 2; voice++) {
			Game.Slot(voice);
			Host.MicrophoneInput = mic[voice - 1];
			Game.TakeToEnd();
			saving.openPanel();
			Host.Frame();
			Game.Click("Saving Panel Confirm", saving.SaveRecord);
			Host.Frame();
			Assert.True(Game.O("Saving Panel Progress").activeSelf);
			Assert.False(Game.O("Saving Panel Done").activeSelf);
			Host.RunUntil(() => Game.O("Saving Panel Done").activeSelf, 1f);
			Assert.Equal((voice, voice), (PlayerPrefs.GetInt("song1Last Save"), PlayerPrefs.GetInt("song1_1Last Save")));
			// The voice 2 file exists only after the second save.
			Assert.Equal(voice == 2, File.Exists(wav(2)));
			saving.closePanel();
		}
		for (int voice = 1; voice <= 2; voice++) {
			byte[] b = File.ReadAllBytes(wav(voice));
			// Standard WAV header offsets: 22 is the channel count, 24 the sample rate, and 40 the
			// data size. 64000 bytes is 32000 samples × 2 bytes.
			Assert.Equal((1, 16000, 64000), (BitConverter.ToInt16(b, 22), BitConverter.ToInt32(b, 24), BitConverter.ToInt32(b, 40)));
			// Samples are 16-bit values read from offset 44 and scaled back by 32767.
			for (int i = 0; i < 32000; i++) Assert.Equal(mic[voice - 1][i], BitConverter.ToInt16(b, 44 + 2 * i) / 32767f, 1e-4f);
		}
	}
}
