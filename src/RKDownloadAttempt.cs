/*
 * Handles a tap on a song item. Access is allowed with credits, an earlier download of this song,
 * or VIP status; then the item's RKSongDataKeeper data is copied into the download panel's
 * RKDownloadAndSave, the panel labels are filled, and a view event is logged. Otherwise only the
 * no-credits panel opens. If the .mp3 is already on disk, the downloaded panel opens at once. If
 * not, a wait panel shows while the album art loads, and then the download panel opens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using Fabric.Answers;
using System.Collections.Generic;



public class RKDownloadAttempt : MonoBehaviour {


	public GameObject downloadPanel;
	public GameObject downloadPanelWait;
	public GameObject downloaded;
	public GameObject serverError;
	public GameObject noCredits;

	RKSongDataKeeper songData;
	RKDownloadAndSave downloadData;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void attempt(){

		songData = this.gameObject.GetComponent<RKSongDataKeeper>();

		// The "<songID>Downloaded" flag written by RKDownloadAndSave lets a user with no credits
		// still open a song fetched before.
		if (PlayerPrefs.GetInt ("Credits") > 0 || PlayerPrefs.GetInt(songData.songID + "Downloaded") == 1  || PlayerPrefs.GetInt("VIP_USER") == 1) {
			// Set downloadPanel details
			
			downloadData = downloadPanel.transform.GetChild(4).GetComponent<RKDownloadAndSave>();
			
			downloadData.songAddress = songData.songAddress;
			downloadData.songID = songData.songID;
			downloadData.size = songData.size;
			downloadData.relativeAddress = songData.relativeAddress;
			downloadData.songName = songData.songName.ToUpper();
			downloadData.producer = songData.producer;
			
			downloadPanel.transform.GetChild(1).GetComponent<Text>().text = songData.songName.ToUpper();
			downloadPanel.transform.GetChild(2).GetComponent<Text>().text = songData.producer;
			downloadPanel.transform.GetChild(3).GetComponent<Text>().text = songData.size + " MB";
			
			string urlChild = RKDictionary.storageAddress + songData.relativeAddress + "albumart";
			
			// This is the same path RKDownloadAndSave writes: DownloadPath + id + "/" + id +
			// ".mp3".
			if( File.Exists(RKDictionary.DownloadPath + downloadData.songID + "/" + downloadData.songID + ".mp3")){
				
				downloaded.transform.GetChild(1).GetComponent<Text>().text = songData.songName.ToUpper();
				downloaded.transform.GetChild(2).GetComponent<Text>().text = songData.producer;
				
				downloaded.SetActive(true);
				
			}else{
				downloadPanelWait.SetActive(true);
				StartCoroutine(loadSongCover(urlChild));
			}
			

			string eventId = "Most Viewed Song";
			Dictionary<string,object> parameters = new Dictionary<string,object>();
			parameters.Add("Song Name",songData.songName);
			parameters.Add("Song ID",songData.songID);
			parameters.Add("Song Producer",songData.producer);
			parameters.Add("Song Address",songData.songAddress);
			parameters.Add("Song Category",songData.category);
			Answers.LogCustom (eventId,parameters);
			
		} else {

			noCredits.SetActive(true);

		}

	}

	IEnumerator loadSongCover(string url){
		Debug.Log (url);
		WWW w = new WWW(url);
		
		// Yielding the request suspends the coroutine until the transfer ends.
		yield return w;
		
		while(!w.isDone)
		{
			downloadPanel.SetActive(false);
			yield return null;
		}

		// On failure the wait panel closes and the server error shows, leaving the download panel
		// hidden.
		if(w.error != null){
			serverError.SetActive(true);
			downloadPanelWait.SetActive(false);
			yield break;
		}
		
		// The 2x2 size is only a starting size; LoadImageIntoTexture resizes the texture to the
		// downloaded image.
		Texture2D texture = new Texture2D(2, 2);
		w.LoadImageIntoTexture(texture);
		
		downloadPanel.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = texture;

		downloadPanelWait.SetActive(false);

		downloadPanel.SetActive(true);
	}
}
