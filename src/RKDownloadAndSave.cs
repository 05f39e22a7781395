/*
 * Downloads a song's audio and album art together and shows their combined progress. It saves
 * both, plus a manifest text file, in a folder named after the song ID. It then sets PlayerPrefs
 * flags and logs Answers events. RKDownloadAttempt fills the public song fields before
 * downloadSave is called; downloadSave checks the ID, prepares the downloading panel and starts
 * the process coroutine. Both WWW requests are kept in fields so cancelDownload can dispose them.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Fabric.Answers;
using PersianSupportForSilverlight;


public class RKDownloadAndSave : MonoBehaviour {


	public string songAddress;
	public string relativeAddress;
	public string songID;
	public string songName;
	public string producer;
	public string size;
	public GameObject downloading;
	public GameObject downloaded;
	public GameObject serverError;

	Image progressBar;

	WWW w;
	WWW w2;

	bool isDownloading = false;

	// Use this for initialization
	void Start () {

	


	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void abort(){

		this.gameObject.transform.parent.gameObject.SetActive (false);
	
	}

	public void downloadSave(){

		// songID becomes a folder and file name, so an ID that is not a legal single name shows
		// the server error panel instead of downloading.
		if (!isValidFolderName (songID)) {
			serverError.SetActive(true);
			return;
		}

		downloading.SetActive (true);

		// Filling Song Details
		downloading.transform.GetChild (1).GetComponent<Text> ().text = songName;
		downloading.transform.GetChild (2).GetComponent<Text> ().text = producer;
		downloading.transform.GetChild (5).GetComponent<Text> ().text = size + " MB";
		
		// Setting and Reseting ProgressBar
		progressBar = downloading.transform.GetChild (4).GetComponent<Image> ();
		progressBar.type = Image.Type.Filled;
		progressBar.fillMethod = Image.FillMethod.Horizontal;
		progressBar.fillAmount = 0.0f;

		string urlSong = RKDictionary.storageAddress + songAddress;
		string urlThumbnail = RKDictionary.storageAddress + relativeAddress + "albumart";
		
		// Path Where to save Song
		string path = RKDictionary.DownloadPath + songID + "/";

		StartCoroutine (process (urlSong, urlThumbnail, path));

	}

	IEnumerator process(string songUrl, string imageUrl, string path){

		w = new WWW (songUrl);
		w2 = new WWW (imageUrl);

		// Child 3 of the downloading panel holds the percentage text; children 1, 2 and 5 hold
		// name, producer and size.
		Text progText = downloading.transform.GetChild (3).GetComponent<Text> ();

		while(!w.isDone || !w2.isDone)
		{
			// Progress is the average of the two requests: song at 0.6 and art at 1.0 gives 0.8,
			// shown as "80%" and as a bar filled to 0.8.
			progText.text = Mathf.RoundToInt((w.progress + w2.progress)/2*100).ToString()+"%";
			progressBar.fillAmount = (w.progress + w2.progress)/2;
			Debug.Log(w.progress);

			if( w == null || w2 == null){
				break;
			}

			yield return null;
		}


		// If either request fails, nothing is written, no credit is spent and no flags are set.
		if(w.error != null || w2.error != null){
			serverError.SetActive(true);
			yield break;
		}

		progText.text = Mathf.RoundToInt(w.progress*100).ToString();
		progressBar.fillAmount = w.progress;
		
		// If Folder doesn't Exist -> Create folder
		if (!Directory.Exists (RKDictionary.DownloadPath + songID)) {
			Directory.CreateDirectory (RKDictionary.DownloadPath + songID);
		}
		// Non-VIP users lose one credit just after this analytics step, only when both downloads
		// succeeded.
		string eventId = "Most Downloaded Song";
		Dictionary<string,object> parameters = new Dictionary<string,object>();
		parameters.Add("Song Name",songName);
		parameters.Add("Song Producer",producer);
		parameters.Add("Song Address",songAddress);
		Answers.LogCustom (eventId,parameters);
		Answers.LogCustom ("Total Downloads", null);
		// very Important: MAIN CONDITION 
		if (PlayerPrefs.GetInt ("VIP_USER") == 0)
			PlayerPrefs.SetInt ("Credits", PlayerPrefs.GetInt ("Credits") - 1);
		// The "<id>Downloaded" flag lets RKDownloadAttempt reopen this song without credits, and
		// "<id>SongName" supplies the title in the downloads list.
		PlayerPrefs.SetInt (songID + "Downloaded", 1);
		PlayerPrefs.SetString (songID + "SongName", songName);
		// The files are "<id>.mp3", "front" and "manifest" holding "name|producer";
		// RKDownloadAttempt tests the .mp3 path to treat a song as already downloaded.
		File.WriteAllBytes (path + songID + ".mp3", w.bytes);
		File.WriteAllBytes (path + "front", w2.bytes);
		File.WriteAllText (path + "manifest", songName + "|" + producer);
		downloaded.transform.GetChild (1).GetComponent<Text> ().text = songName.ToUpper();
		downloaded.transform.GetChild (2).GetComponent<Text> ().text = producer;
	
		downloaded.SetActive (true);
		downloading.SetActive (false);
		this.gameObject.transform.parent.gameObject.SetActive (false);
	
	}

	/// <summary>
	/// Rejects null, empty, "." and "..", any forward or back slash, and any character the platform
	/// forbids in file names.
	/// </summary>
	private static bool isValidFolderName(string name){

		if (string.IsNullOrEmpty (name) || name == "." || name == "..")
			return false;

		if (name.IndexOf ('/') >= 0 || name.IndexOf ('\\') >= 0)
			return false;

		return name.IndexOfAny (Path.GetInvalidFileNameChars ()) < 0;
	}

	public void cancelDownload(){


		StopCoroutine ("process");
		
		// Each request is disposed and its field cleared, so a later cancel skips requests already
		// released.
		if (w != null) {
			
			w.Dispose ();
			
			w = null;
			
		}
		
		if (w2 != null) {
			
			w2.Dispose ();
			
			w2 = null;
			
		}

		downloading.SetActive (false);
		this.gameObject.transform.parent.gameObject.SetActive (false);
	}



}
