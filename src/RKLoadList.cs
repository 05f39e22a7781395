/*
 * Adds one list entry per downloaded song folder by cloning a template object. Start runs the
 * coroutine only when the download folder has subfolders. For each folder whose ID has a
 * "Downloaded" key in PlayerPrefs, the coroutine reads that folder's manifest and front image from
 * disk, fills the clone's data keeper and child texts, then shows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class RKLoadList : MonoBehaviour {
	
	public GameObject customObj;

	string path;

	// Use this for initialization
	void Start () {
		path = RKDictionary.DownloadPath;
		DirectoryInfo dir = new DirectoryInfo(path);
		if (dir.Exists){
			// Oldest write time comes first, and each clone is appended after the template's
			// existing siblings in this order.
			DirectoryInfo[] songs = dir.GetDirectories().OrderBy(d => d.LastWriteTime).ToArray();
			if (songs.Length > 0){
				StartCoroutine (getSongsList (songs));
			}
		}
	}

	void Update () {
		
	}

	IEnumerator getSongsList(DirectoryInfo[] songs){
		foreach (DirectoryInfo current in songs){
			string songID = current.Name;
			if (PlayerPrefs.HasKey (songID + "Downloaded")){
				GameObject newSong = Instantiate (customObj);
				newSong.transform.SetParent (customObj.transform.parent);
				newSong.transform.localScale = customObj.transform.localScale;
				newSong.name = songID;
				WWW w = new WWW("file:///" + path + songID + "/manifest");
				Debug.Log("file:///" + path + songID + "/manifest");
				WWW w2 = new WWW("file:///" + path + songID + "/front");
				Debug.Log("file:///" + path + songID + "/front");
				// Both local reads must finish before the manifest is split, so the loop waits one
				// frame at a time.
				while (!w.isDone || !w2.isDone){
					yield return null;
				}
				// The manifest is pipe-separated: field 0 is the song name and field 1 the
				// producer.
				string[] manif = w.text.Split ('|');
				newSong.GetComponent<RKSongDataKeeper>().songID = songID;
				newSong.GetComponent<RKSongDataKeeper>().songName = manif[0];
				newSong.GetComponent<RKSongDataKeeper>().producer = manif[1];
				// LoadImageIntoTexture gives the texture the loaded image's size.
				Texture2D textur = new Texture2D(2, 2);
				w2.LoadImageIntoTexture(textur);
				newSong.transform.GetChild(0).GetComponent<RawImage>().texture = textur;
				newSong.transform.GetChild (1).GetComponent<Text>().text = manif[0].ToUpper ();
				newSong.transform.GetChild (2).GetComponent<Text>().text = manif[1];
				newSong.SetActive (true);
			}
		}
	}
}
