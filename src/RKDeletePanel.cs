/*
 * Confirmation panel for deleting the take in the voice slot that the recorder currently targets.
 * Opening is refused while the microphone records, and it shows the "no voice" panel instead when
 * that slot has no clip. Confirming switches child 1 off and child 2 on, removes the slot's .rs
 * and .wav files under the record's folder and clears its player, then shows child 3.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using PersianSupportForSilverlight;

public class RKDeletePanel : MonoBehaviour {
	public GameObject recorderBtn;
	public AudioSource recordingPlayer;
	public AudioSource recordingPlayer2;
	RKDataTransfer dataTransfer;
	public GameObject noVoicePanel;

	// Use this for initialization
	void Start () {
		dataTransfer = GameObject.Find ("Data Transfer").GetComponent<RKDataTransfer>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Each opening shows child 1 again and hides children 2 and 3, so the result of an earlier
	/// delete is not carried over.
	/// </summary>
	void OnEnable(){
		gameObject.transform.GetChild (1).gameObject.SetActive (true);
		gameObject.transform.GetChild (2).gameObject.SetActive (false);
		gameObject.transform.GetChild (3).gameObject.SetActive (false);
	}

	public void deleteSong(){
		gameObject.transform.GetChild(1).gameObject.SetActive (false);
		gameObject.transform.GetChild (2).gameObject.SetActive (true);
		StartCoroutine (deleteProcess ());

	}
	IEnumerator deleteProcess(){
		// Lets one frame pass with child 2 shown before the files are deleted.
		yield return new WaitForSeconds (0.01f);
		if (recorderBtn.GetComponent<RKRecorder> ().recordingOnVoice2 == false) {
			string path = RKDictionary.savePath + dataTransfer.recordID + "/";
			string filepath = path + dataTransfer.recordID + "Voice1Record";
			// A missing file is skipped, so a take that exists only as a clip in the player can
			// still be cleared.
			if (File.Exists (filepath + ".rs")) {
				File.Delete (filepath + ".rs");
			}
			if (File.Exists (filepath + ".wav")) {
				File.Delete (filepath + ".wav");
			}
			recordingPlayer.clip = null;
		}
		if (recorderBtn.GetComponent<RKRecorder> ().recordingOnVoice2 == true) {
			string path = RKDictionary.savePath + dataTransfer.recordID + "/";
			string filepath = path + dataTransfer.recordID + "Voice2Record";
			if (File.Exists (filepath + ".rs")) {
				File.Delete (filepath + ".rs");
			}
			if (File.Exists (filepath + ".wav")) {
				File.Delete (filepath + ".wav");
			}
			recordingPlayer2.clip = null;
		}
		gameObject.transform.GetChild (2).gameObject.SetActive (false);
		gameObject.transform.GetChild (3).gameObject.SetActive (true);
	}


	public void exitPanel(){
		gameObject.SetActive (false);
	}

	public void openPanel(){
		if (!Microphone.IsRecording (null)) {
			if (recorderBtn.GetComponent<RKRecorder> ().recordingOnVoice2 == false) {
				if (recordingPlayer.clip != null) {
					gameObject.SetActive (true);
				} else {
					noVoicePanel.SetActive(true);
				}
			}
			if (recorderBtn.GetComponent<RKRecorder> ().recordingOnVoice2 == true) {
				if (recordingPlayer2.clip != null) {
					gameObject.SetActive (true);
				} else {
					noVoicePanel.SetActive(true);
				}
			}
		}

	}
}
