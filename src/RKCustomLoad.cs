/*
 * Loads a downloaded song's manifest, audio and cover image from local files named after the song
 * ID. The loading object stays visible until all three requests finish; the code then fades it out
 * and fills in the title, producer, picture and music clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKCustomLoad : MonoBehaviour {
	public Text songName;
	public Text producer;
	public AudioSource musicPlayer;
	public RawImage songImage;
	public GameObject loading;
	string path;
	RKDataTransfer dataTransfer;
	
	// Use this for initialization
	void Start () {
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
		path = RKDictionary.DownloadPath;
		StartCoroutine (loadData ());
	}
	
	// Update is called once per frame
	void Update () {
	}

	IEnumerator loadData(){
		WWW w = new WWW ("file:///" + path + dataTransfer.songID + "/manifest");
		Debug.Log ("file:///" + path + dataTransfer.songID + "/manifest");
		WWW w2 = new WWW ("file:///" + path + dataTransfer.songID + "/" + dataTransfer.songID + ".mp3");
		Debug.Log ("file:///" + path + dataTransfer.songID + "/" + dataTransfer.songID + ".mp3");
		WWW w3 = new WWW ("file:///" + path + dataTransfer.songID + "/" + "front");
		Debug.Log ("file:///" + path + dataTransfer.songID + "/" + "front");
		// The loading object is set active on every frame while any of the three reads is still
		// running.
		while (!w.isDone || !w2.isDone || !w3.isDone) {
			loading.SetActive(true);
			yield return null;
		}
		loading.GetComponent<RKFadeOut>().enabled = true;
		loading.transform.GetChild (1).GetComponent<RKFadeOut>().enabled = true;
		string man = w.text;
		// The manifest is '|'-separated: "abc|xyz" gives the title "ABC" and the producer "xyz".
		string[] manif = man.Split('|');
		songName.text = manif[0].ToUpper ();
		producer.text = manif [1];
		// LoadImageIntoTexture gives the texture the image's own size.
		Texture2D textur = new Texture2D (2, 2);
		w3.LoadImageIntoTexture (textur);
		songImage.texture = textur;
		// false requests a 2D clip.
		musicPlayer.clip = w2.GetAudioClip(false);
	}
}
