// The host's part of the engine stand-in, used only by example/ and tests/: the world, its scenes, frames and records.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<AndroidJavaObject> Intents = new List<AndroidJavaObject>();
		public static bool QuitCalled;
		public static float[] MicrophoneInput;
		public static string ResourcesFolder = "Resources";
		public static string FabricKits;

		// An empty world on a data folder: no objects or scenes, prefs read from the folder, clock and records at zero.
		public static void Reset(string dataFolder) {
			World.levelToLoad = null;
			World.starting = true;
			foreach (GameObject go in World.objects.ToArray()) if (go.transform.parent == null) World.Destroy(go);
			World.scenes.Clear();
			World.coroutines.Clear();
			World.frame = 0;
			World.clock = 0;
			Application.persistentDataPath = dataFolder;
			Application.loadedLevelName = "";
			PlayerPrefs.Load();
			EventSystem.current = new EventSystem();
			Microphone.End(null);
			OpenedUrls.Clear();
			Intents.Clear();
			QuitCalled = false;
			MicrophoneInput = null;
			FabricKits = null;
		}

		public static void Scene(string name, Action build) { World.scenes[name] = build; }

		// Loads a scene now, as the end of a frame would.
		public static void Load(string name) {
			World.levelToLoad = name;
			World.LoadLevel();
		}

		public static void Frame() {
			if (WWW.pending > 0) Thread.Sleep(1);
			World.Frame();
		}

		// Runs frames until the condition holds; past the given seconds of the virtual clock it fails.
		public static void RunUntil(Func<bool> condition, float seconds = 60f) {
			double end = World.clock + seconds;
			while (!condition()) {
				if (World.clock > end) throw new TimeoutException("condition not met in " + seconds + " s");
				Frame();
			}
		}

		public static void Run(float seconds) {
			double end = World.clock + seconds - 1e-6;
			while (World.clock < end) Frame();
		}

		// The key reads as down in the next frame.
		public static void Press(KeyCode key) { Input.pressed.Add(key); }

		public static void Click(GameObject clicked, Action handler) {
			EventSystem.current.SetSelectedGameObject(clicked);
			handler();
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour mb in World.behaviours.ToArray())
				if (mb.gameObject.activeInHierarchy) World.Send(mb, "OnApplicationPause", paused);
		}
	}
}
