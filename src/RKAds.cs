/*
 * On start, reports the current song's name and ID as a custom analytics event, then turns on
 * banner ads unless the player prefs hold an "Ads Disabled" key.
 */
using UnityEngine;

public class RKAds : MonoBehaviour {

	RKDataTransfer dataTransfer;
	// Use this for initialization
	void Start () {
		dataTransfer = GameObject.Find ("Data Transfer").GetComponent<RKDataTransfer>();
		string eventName = "Most Recorded Song";
		var dict = new System.Collections.Generic.Dictionary<string, object>();
		dict.Add ("Song Name", PlayerPrefs.GetString(dataTransfer.songID + "SongName"));
		dict.Add ("Song ID", dataTransfer.songID);
		Fabric.Answers.Answers.LogCustom(eventName, dict);
		
		AdadPlugin Ads = new AdadPlugin();
		// Only the key's presence counts; its stored value is never read.
		if(!PlayerPrefs.HasKey("Ads Disabled")){
			Ads.EnableBannerAds();
		}


	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
