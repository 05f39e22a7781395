// Stand-in for the Fabric Answers analytics plugin: logs each event and keeps it in Logged for the host.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers {
	public static class Answers {
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Logged = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) { Log(eventName, customAttributes); }

		public static void LogInvite(string method = null, Dictionary<string, object> customAttributes = null) { Log(method, customAttributes); }

		public static void LogContentView(string contentName = null, string contentType = null, string contentId = null, Dictionary<string, object> customAttributes = null) { Log(contentName, customAttributes); }

		static void Log(string name, Dictionary<string, object> attributes) {
			Debug.Log("Answers: " + name);
			Logged.Add(new KeyValuePair<string, Dictionary<string, object>>(name, attributes));
		}
	}
}
