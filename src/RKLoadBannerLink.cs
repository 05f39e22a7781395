/*
 * On scene start, downloads a pipe-separated banner manifest and picks the first sponsor link that
 * is not '0', in the order Telegram, Instagram, web, store ID. It logs a view to Fabric Answers.
 * OpenURL, wired to the banner, logs a click and opens that link, using a store intent when the
 * link came from the store ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fabric.Answers;

//this script get the manifest from server that represents banner link and make it ready to be used when user click on it
public class RKLoadBannerLink : MonoBehaviour {

	bool isApp = false;
	//Start is called when the scene loaded
	void Start () {
		StartCoroutine(downloadBannerLink());
	}
	
	//Update is called every frame if the script is enabled
	void Update () {
	
	}
	string url;
	/// <summary>
	/// Relies on url and isApp as set by downloadBannerLink; a store ID is turned into a store deep
	/// link and sent to the store app's package.
	/// </summary>
	public void OpenURL()
	{
		//Fabric log
		var eventName = "Clicks On Banner Link";
		var parameters = new Dictionary<string, object>();
		parameters.Add("Sponsor Url", url);
		Answers.LogCustom(eventName, parameters);

		if(!isApp)
		{
			Application.OpenURL(url);
		}
		else 
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
			
			intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=" + url));
			
			intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");
			
			AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			
			AndroidJavaObject unityActivityObject = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
			
			unityActivityObject.Call ("startActivity", intentObject);
		}
	}

	IEnumerator downloadBannerLink()
	{
		WWW w = new WWW(RKDictionary.storageAddress + "banner/link");
		while(!w.isDone) yield return null;
		// Decodes the bytes after the first three and splits on '|': index 1 web link, 2 Telegram
		// ID, 3 Instagram ID, 4 store ID.
		string man = System.Text.Encoding.UTF8.GetString(w.bytes,3, w.bytes.Length - 3);
		string[] items = man.Split('|');
		string interactible = items[0];
		string webLink = items[1];
		string telegramID = items[2];
		string instagramID = items[3];
		string bazaarID = items[4];
		if(telegramID != "0")
		{
			url =  "tg://resolve?domain=" + telegramID;
		}
		else if(instagramID != "0")
		{
			url = "instagram://user?username=" + instagramID;
		}
		else if(webLink != "0")
		{
			url = webLink;
		}
		else if(bazaarID != "0")
		{
			url = bazaarID;
			isApp = true;
		}
		// Logged after the link is chosen, so the view event carries that link, or null when every
		// field was '0'.
		string eventName = "Views Of Banner Link";
		var parameters = new Dictionary<string, object>();
		parameters.Add("Sponsor Url", url);
		Answers.LogCustom(eventName, parameters);
	}
}
