// Stand-in for Unity's media and web: textures, audio clips and sources on the virtual clock, the output mix,
// the microphone fed by the host, and WWW over http, https and file://.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using NLayer;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { Resize(width, height); }
		internal void Resize(int w, int h) { width = w; height = h; }

		// Bytes that are no image give an 8x8 texture, as in Unity.
		internal static Texture2D Decode(byte[] bytes) {
			var tex = new Texture2D(8, 8);
			try {
				ImageResult image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
				tex.Resize(image.Width, image.Height);
			} catch (Exception) { }
			return tex;
		}
	}

	public enum AudioType { UNKNOWN = 0, WAV = 20 }

	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public class AudioClip : Object
	{
		internal float[] data = new float[0];
		public int channels { get; internal set; } = 1;
		public int frequency { get; internal set; } = 44100;
		public AudioDataLoadState loadState { get; internal set; } = AudioDataLoadState.Loaded;
		public int samples { get { return data.Length / channels; } }
		public float length { get { return samples / (float)frequency; } }
		public bool LoadAudioData() { return loadState == AudioDataLoadState.Loaded; }
		public bool GetData(float[] buffer, int offsetSamples) {
			Array.Copy(data, offsetSamples * channels, buffer, 0, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
			return true;
		}

		internal static AudioClip Decode(byte[] bytes) {
			var clip = new AudioClip();
			try {
				if (bytes.Length >= 12 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF") DecodeWav(clip, bytes);
				else DecodeMp3(clip, bytes);
			} catch (Exception) {
				clip.data = new float[0];
			}
			if (clip.data.Length == 0) clip.loadState = AudioDataLoadState.Failed;
			return clip;
		}

		// 16-bit PCM or 32-bit IEEE float; a data chunk longer than the file is read to its end.
		static void DecodeWav(AudioClip clip, byte[] b) {
			int format = 0, bits = 0;
			for (int pos = 12; pos + 8 <= b.Length;) {
				string id = Encoding.ASCII.GetString(b, pos, 4);
				int size = (int)Math.Min(BitConverter.ToUInt32(b, pos + 4), (uint)(b.Length - pos - 8));
				pos += 8;
				if (id == "fmt ") {
					format = BitConverter.ToUInt16(b, pos);
					clip.channels = BitConverter.ToUInt16(b, pos + 2);
					clip.frequency = BitConverter.ToInt32(b, pos + 4);
					bits = BitConverter.ToUInt16(b, pos + 14);
				} else if (id == "data") {
					if (format == 1 && bits == 16) {
						clip.data = new float[size / 2];
						for (int i = 0; i < clip.data.Length; i++) clip.data[i] = BitConverter.ToInt16(b, pos + i * 2) / 32768f;
					} else if (format == 3 && bits == 32) {
						clip.data = new float[size / 4];
						for (int i = 0; i < clip.data.Length; i++) clip.data[i] = BitConverter.ToSingle(b, pos + i * 4);
					}
					return;
				}
				pos += size + (size & 1);
			}
		}

		static void DecodeMp3(AudioClip clip, byte[] bytes) {
			using (var mp3 = new MpegFile(new MemoryStream(bytes))) {
				clip.channels = mp3.Channels;
				clip.frequency = mp3.SampleRate;
				var all = new MemoryStream();
				var buffer = new float[4096];
				int n;
				while ((n = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0) {
					var chunk = new byte[n * 4];
					Buffer.BlockCopy(buffer, 0, chunk, 0, chunk.Length);
					all.Write(chunk, 0, chunk.Length);
				}
				clip.data = new float[all.Length / 4];
				Buffer.BlockCopy(all.ToArray(), 0, clip.data, 0, (int)all.Length);
			}
		}
	}

	public class AudioSource : Behaviour
	{
		AudioClip source;
		float position;
		bool paused;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup;

		public AudioClip clip {
			get { return source; }
			set { if (source != value) { Stop(); source = value; } }
		}
		public float time {
			get { return position; }
			set { position = source == null ? 0 : Math.Clamp(value, 0, source.length); }
		}
		public void Play() { if (source != null) { isPlaying = true; paused = false; } }
		public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
		public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
		public void Stop() { isPlaying = paused = false; position = 0; }

		// Adds this frame's samples to the mix, then moves on; at the clip's end the source stops.
		internal void Mix(float[] mix, float dt) {
			int frames = mix.Length / 2;
			for (int i = 0; i < frames; i++) {
				int index = (int)((position + i / (float)AudioSettings.outputSampleRate) * source.frequency);
				if (index >= source.samples) break;
				for (int ch = 0; ch < 2; ch++) mix[i * 2 + ch] += source.data[index * source.channels + Math.Min(ch, source.channels - 1)] * volume;
			}
			position += dt;
			if (position >= source.length) Stop();
		}
	}

	public class AudioChorusFilter : Behaviour { }

	public class AudioListener : Behaviour
	{
		static readonly float[][] history = { new float[16384], new float[16384] };

		internal static void Keep(float[] mix) {
			int frames = mix.Length / 2;
			for (int ch = 0; ch < 2; ch++) {
				Array.Copy(history[ch], frames, history[ch], 0, history[ch].Length - frames);
				for (int i = 0; i < frames; i++) history[ch][history[ch].Length - frames + i] = mix[i * 2 + ch];
			}
		}
		public static void GetOutputData(float[] samples, int channel) {
			int n = Math.Min(samples.Length, history[channel].Length);
			Array.Clear(samples);
			Array.Copy(history[channel], history[channel].Length - n, samples, samples.Length - n, n);
		}
	}

	public static class AudioSettings
	{
		/// <summary>
		/// Fixed at 48000 in this stub, while Unity reports the rate of the output device.
		/// </summary>
		public static int outputSampleRate { get { return 48000; } }
	}

	public static class Microphone
	{
		static AudioClip recording;
		static bool looping;
		static double written;

		/// <summary>
		/// The device name is ignored here and in IsRecording and End, so every name reaches the
		/// one recording, while Unity records from the device that is named.
		/// </summary>
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) {
			recording = new AudioClip { frequency = frequency, data = new float[lengthSec * frequency], name = "Microphone" };
			looping = loop;
			written = 0;
			return recording;
		}
		public static bool IsRecording(string deviceName) { return recording != null; }
		public static void End(string deviceName) { recording = null; }

		// Copies the host's microphone input into the clip, a frame's worth at a time.
		internal static void Step(float dt) {
			if (recording == null) return;
			int from = (int)written;
			written += dt * recording.frequency;
			for (int i = from; i < (int)written; i++) {
				if (i >= recording.data.Length && !looping) { recording = null; return; }
				float[] input = Host.MicrophoneInput;
				recording.data[i % recording.data.Length] = input != null && i < input.Length ? input[i] : 0f;
			}
			if (!looping && (int)written >= recording.data.Length) recording = null;
		}
	}

	internal static class AudioMix
	{
		internal static void Step(float dt) {
			Microphone.Step(dt);
			var mix = new float[(int)Math.Round(AudioSettings.outputSampleRate * dt) * 2];
			foreach (GameObject go in World.objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is AudioSource s && s.isPlaying && s.clip != null) s.Mix(mix, dt);
			AudioListener.Keep(mix);
			foreach (MonoBehaviour mb in World.behaviours.ToArray())
				if (mb.live) World.Send(mb, "OnAudioFilterRead", mix, 2);
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
		internal static int pending;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		long frameStarted = -1;
		byte[] data = new byte[0];
		string failure;
		AudioClip clip;
		Texture2D image;

		public WWW(string url) {
			if (url.StartsWith("file://")) {
				string path = "/" + url.Substring(7).TrimStart('/');
				if (File.Exists(path)) data = File.ReadAllBytes(path);
				else failure = "Couldn't open file " + path;
				done = true;
				return;
			}
			frameStarted = World.frame;
			Interlocked.Increment(ref pending);
			// A thread of its own, so that a busy thread pool does not hold the request up.
			new Thread(() => {
				try {
					HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url), cancel.Token);
					var body = new MemoryStream();
					response.Content.ReadAsStream(cancel.Token).CopyTo(body);
					data = body.ToArray();
					if ((int)response.StatusCode >= 400) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				} catch (Exception e) {
					failure = e.Message;
				}
				Interlocked.Decrement(ref pending);
				done = true;
			}) { IsBackground = true }.Start();
		}

		// As in Unity, a web request is done at the earliest in the frame after the one that started it.
		public bool isDone { get { return done && World.frame > frameStarted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		/// <summary>
		/// Only 0 or 1 in this stub, while Unity's progress rises through the download.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public Texture2D texture { get { return image ?? (image = Texture2D.Decode(data)); } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.Resize(texture.width, texture.height); }
		public AudioClip audioClip { get { return GetAudioClip(false); } }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD, stream, AudioType.UNKNOWN); }
		/// <summary>
		/// The threeD, stream and audioType arguments are ignored and the format comes from the
		/// bytes, RIFF as WAV and anything else as MP3, while Unity uses them for the clip's 3D
		/// setting, streaming and format.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return clip ?? (clip = AudioClip.Decode(data)); }
		public void Dispose() { cancel.Cancel(); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixerGroup(string name) { this.name = name; }
	}
}
