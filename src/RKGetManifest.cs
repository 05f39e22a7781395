/*
 * Fills a song list from the newest entries in RKDataTransfer's manifest and front lists. The
 * texture goes to both banners, and each non-empty manifest line becomes a cloned song item. A
 * line's '|' fields are id, name, producer, size, song address, clip address, relative address and
 * category; they go into a new RKSongDataKeeper that RKDownloadAttempt reads later.
 */
using UnityEngine;
using System;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKGetManifest : MonoBehaviour {


	RKDataTransfer dataTransfer;

	public GameObject loadingCirlce;
	public GameObject whiteLoad;
	public GameObject songItemObj;
	public RawImage banner;
	public RawImage banner2;

	
	// Use this for initialization
	void Start () {
		
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
		getManifest();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void getManifest(){
		
		// The last element is the manifest most recently added; an empty list throws here.
		string manifest = dataTransfer.manifest [dataTransfer.manifest.Count - 1];
		Texture front = dataTransfer.front [dataTransfer.front.Count - 1];
		
		// Ranks start at 1 and advance only for non-empty lines, so blank lines leave no gap in
		// the numbering.
		int number = 1;
		
		
		banner.texture = front;
		banner2.texture = front;
		
		string[] songItms = manifest.Split ('\n');
		
		
		
		
		foreach (string item in songItms) {
			
			
			if (item != string.Empty) {
				
				string[] details = item.Split ('|');
				
				GameObject newSongItem = Instantiate (songItemObj);
				newSongItem.transform.SetParent (songItemObj.transform.parent);
				newSongItem.transform.localScale = songItemObj.transform.localScale;
				newSongItem.AddComponent<RKSongDataKeeper> ();
				
				RKSongDataKeeper rks = newSongItem.GetComponent<RKSongDataKeeper> ();
				
				rks.songID = details [0];
				rks.songName = details [1];
				rks.producer = details [2];
				rks.size = details [3];
				rks.songAddress = details [4];
				rks.clipAddress = details [5];
				rks.relativeAddress = details [6];
				rks.rank = number;
				newSongItem.name = details [1];
			
				newSongItem.transform.GetChild(0).GetComponent<Text>().text = number.ToString();
				number++;
				newSongItem.transform.GetChild (1).GetComponent<Text> ().text = rks.songName.ToUpper ();
				
				string RKtag = details [7];
				// The raw category is kept for analytics before the displayed copy is changed.
				rks.category = RKtag;
				
				PersianMaker persian = new PersianMaker ();
				
				RKtag = persian.ToPersian (RKtag);
				
				
				// The label shows the PersianMaker.ToPersian output with its first character
				// removed.
				RKtag = RKtag.Substring (1);
				
				
				
				newSongItem.transform.GetChild (2).GetComponent<Text> ().text = RKtag;
				
				
				
				
				
				newSongItem.SetActive (true);
				
			}
		}
	}
}
