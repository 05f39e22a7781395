// The start: builds the first screen (Home) as its scene holds it, runs a few seconds of frames on the engine
// stand-in, and prints the engine's log as it goes and the credits at the end.
using System;
using System.IO;
using Fabric.Internal;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static void Main(string[] args) {
		string data = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "rap-star-data"));
		Directory.CreateDirectory(data);
		Host.Reset(data);
		Host.Scene("Home", BuildHome);
		Host.Load("Home");
		Host.Run(3f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		Console.WriteLine("Credits: " + PlayerPrefs.GetInt("Credits") + "/" + PlayerPrefs.GetInt("TotalCredits"));
	}

	static void BuildHome() {
		var general = new GameObject("GeneralFunctions").AddComponent<GeneralFunctions>();
		general.GrayPanel = Child(general.gameObject, "Gray Panel", typeof(Image));
		general.WhitePanel = Child(general.gameObject, "White Panel", typeof(Image));
		general.loadingCircle = Child(general.gameObject, "Loading Circle", typeof(Image));
		general.loadingText = Child(general.gameObject, "Loading Text", typeof(Text));
		new GameObject("Fabric", typeof(FabricInit));
		new GameObject("Load Fade", typeof(RKLoadFade));
		var timeCheck = new GameObject("TimeCheck", typeof(RKTimeLimiter));
		timeCheck.GetComponent<RKTimeLimiter>().timeChangedWarning = Child(timeCheck, "Time Changed Warning");
	}

	static GameObject Child(GameObject parent, string name, params Type[] components) {
		var child = new GameObject(name, components);
		child.SetActive(false);
		child.transform.SetParent(parent.transform);
		return child;
	}
}
