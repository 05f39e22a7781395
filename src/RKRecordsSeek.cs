/*
 * Lists saved records, newest first, by cloning a template row for each folder under the save
 * path, and opens the one clicked. Folder names have the form songID_number, and each row's label
 * shows the stored song name and the record's "Last Save" number. OpenFreeSong passes both IDs
 * through the data-transfer object and loads the song's own scene when a "Free" key exists for it,
 * else "Custom".
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class RKRecordsSeek : MonoBehaviour {
	
	private RKDataTransfer dataTransfer;

	public GameObject refObj;
	public GameObject waitingState;
	public GameObject noRecords;

	// Use this for initialization
	void Start () {
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();

		DirectoryInfo dir = new DirectoryInfo(RKDictionary.savePath);
		if (!dir.Exists){
			// Creating the folder lets GetDirectories return an empty array when the save folder
			// is missing.
			Directory.CreateDirectory (RKDictionary.savePath);
		}
		List<DirectoryInfo> songs = dir.GetDirectories().OrderByDescending(d => d.LastWriteTime).ToList();

		if (songs.Count == 0){
			noRecords.SetActive (true);
		}else{
			noRecords.SetActive (false);
			foreach (DirectoryInfo subdir in songs){
				// Example: folder abc_3 yields song ID abc.
				string[] toSpl = subdir.Name.Split ('_');
				string songID = toSpl[0];
				GameObject newSong = Instantiate (refObj);
				newSong.transform.SetParent (refObj.transform.parent);
				newSong.transform.localScale = refObj.transform.localScale;
				newSong.transform.GetChild (0).gameObject.name = songID;
				newSong.transform.GetChild (1).gameObject.name = subdir.Name;
				newSong.transform.GetChild (2).GetComponent<Text>().text = PlayerPrefs.GetString(songID + "SongName").ToUpper() + " (" + PlayerPrefs.GetInt (subdir.Name + "Last Save") + ")";
				newSong.GetComponent<RKRecordID>().recordID = subdir.Name;
				newSong.SetActive (true);
			}
		}
	}

	void Update () {
		
	}

	public void OpenFreeSong(){
		string id = EventSystem.current.currentSelectedGameObject.name;
		waitingState.SetActive (true);
		dataTransfer.recordID = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<RKRecordID>().recordID;
		dataTransfer.songID = id;
		if (PlayerPrefs.HasKey (id + "Free")){
			Application.LoadLevelAsync(id);
		}else{
			Application.LoadLevelAsync("Custom");
		}
	}
}
