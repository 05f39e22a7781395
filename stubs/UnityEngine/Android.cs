// Stand-in for Unity's Android bridge: only the Java classes and calls that src/ makes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args ?? new object[] { null }); }
		public void Call(string methodName, params object[] args) { Invoke(methodName, args ?? new object[] { null }); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args ?? new object[] { null }); }
		public T GetStatic<T>(string fieldName) {
			switch (className + "." + fieldName) {
				case "android.content.Intent.ACTION_VIEW": return (T)(object)"android.intent.action.VIEW";
				case "android.content.Intent.ACTION_EDIT": return (T)(object)"android.intent.action.EDIT";
				case "android.content.Intent.ACTION_SEND": return (T)(object)"android.intent.action.SEND";
				case "android.content.Intent.EXTRA_SUBJECT": return (T)(object)"android.intent.extra.SUBJECT";
				case "android.content.Intent.EXTRA_TEXT": return (T)(object)"android.intent.extra.TEXT";
				case "com.unity3d.player.UnityPlayer.currentActivity": return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			throw new NotSupportedException(className + "." + fieldName);
		}

		object Invoke(string method, object[] args) {
			switch (className + "." + method) {
				case "android.content.Intent.setAction": fields["action"] = args[0]; return this;
				case "android.content.Intent.setData": fields["data"] = args[0]; return this;
				case "android.content.Intent.setType": fields["type"] = args[0]; return this;
				case "android.content.Intent.setPackage": fields["package"] = args[0]; return this;
				case "android.content.Intent.putExtra": fields["extra " + args[0]] = args[1]; return this;
				case "android.content.Intent.getStringExtra": return fields.GetValueOrDefault("extra " + args[0]);
				case "android.net.Uri.parse":
					var uri = new AndroidJavaObject("android.net.Uri");
					uri.fields["text"] = args[0];
					return uri;
				case "android.net.Uri.toString": return fields["text"];
				case "android.app.Activity.startActivity": Host.Intents.Add((AndroidJavaObject)args[0]); return null;
				case "android.app.Activity.getExternalFilesDir":
					var dir = new AndroidJavaObject("java.io.File");
					dir.fields["path"] = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "external", "files")).FullName;
					return dir;
				case "java.io.File.getAbsolutePath": return fields["path"];
				case "android.util.Log.d": Console.WriteLine("D/" + args[0] + ": " + args[1]); return 0;
				case "io.fabric.unity.android.FabricInitializer.JNI_InitializeFabric": return Host.FabricKits;
			}
			// Android's getters, such as getAction or getPackage, read the fields that the setters wrote.
			if (method.StartsWith("get")) return fields.GetValueOrDefault(method.Substring(3).ToLowerInvariant());
			throw new NotSupportedException(className + "." + method);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
