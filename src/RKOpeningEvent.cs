/*
 * Starts a new recording of a song, first showing a warning when the song's current record folder
 * already exists. checkForPreRecord takes the ID from the clicked object's name and leads to
 * OpenFreeSong, which loads a scene named after the ID. checkForPreRecord2 takes the ID from the
 * parent's data keeper and leads to OpenSong, which loads the "Custom" scene.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class RKOpeningEvent : MonoBehaviour {

	private RKDataTransfer dataTransfer;

	public GameObject waitingState;
	public GameObject newRecordWarning;
	public GameObject newRecordWarningdl;

	// Use this for initialization
	void Start () {
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
	}

	void Update () {
		
	}

	public void checkForPreRecord(){
		string id = EventSystem.current.currentSelectedGameObject.name;
		string path = RKDictionary.savePath + PlayerPrefs.GetString (id + "CurrentRecordNumber");
		if (Directory.Exists (path) && PlayerPrefs.HasKey (id + "CurrentRecordNumber")){
			// The warning's third child is renamed to the song ID, so a click on it leaves a
			// selected object whose name OpenFreeSong reads as this ID.
			newRecordWarning.transform.GetChild (2).gameObject.name = id;
			newRecordWarning.SetActive (true);
		}else{
			OpenFreeSong();
		}
	}
	
	public void checkForPreRecord2(){
		string id = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<RKSongDataKeeper>().songID;
		string path = RKDictionary.savePath + PlayerPrefs.GetString (id + "CurrentRecordNumber");
		dataTransfer.songID = id;
		if (Directory.Exists (path) && PlayerPrefs.HasKey (id + "CurrentRecordNumber")){
			newRecordWarningdl.transform.GetChild (2).gameObject.name = id;
			newRecordWarningdl.SetActive (true);
		}else{
			OpenSong();
		}
	}

	public void OpenFreeSong(){
		newRecordWarning.SetActive (false);
		waitingState.SetActive (true);
		string id = EventSystem.current.currentSelectedGameObject.name;
		// Each new recording bumps a per-song counter: with recordNum 2 stored for song abc, this
		// stores 3 and the record ID becomes abc_3.
		PlayerPrefs.SetInt (id + "recordNum", PlayerPrefs.GetInt (id + "recordNum") + 1);
		int num = PlayerPrefs.GetInt (id + "recordNum");
		PlayerPrefs.SetString (id + "CurrentRecordNumber", id + "_" + num);
		dataTransfer.recordID = PlayerPrefs.GetString (id + "CurrentRecordNumber");
		dataTransfer.songID = id;
		Application.LoadLevelAsync(id);
	}

	public void abortRequest(){
		newRecordWarning.SetActive (false);
	}

	public void abortRequestdl(){
		newRecordWarningdl.SetActive (false);
	}
	
	public void OpenSong(){
		// The ID comes from dataTransfer, where checkForPreRecord2 stored it before the warning
		// could appear.
		string id = dataTransfer.songID;
		newRecordWarningdl.SetActive (false);
		waitingState.SetActive (true);
		PlayerPrefs.SetInt (id + "recordNum", PlayerPrefs.GetInt (id + "recordNum") + 1);
		int num = PlayerPrefs.GetInt (id + "recordNum");
		PlayerPrefs.SetString (id + "CurrentRecordNumber", id + "_" + num);
		dataTransfer.recordID = PlayerPrefs.GetString (id + "CurrentRecordNumber");
		dataTransfer.songID = id;
		Application.LoadLevelAsync("Custom");
	}
}
