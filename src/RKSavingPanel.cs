/*
 * Saves the current takes to WAV files. Opening needs an idle microphone and at least one voice
 * clip, otherwise the "no voice" panel shows. Saving hides children 0 and 1 and shows child 2,
 * then writes each non-empty voice slot through its own coroutine and waits for both completion
 * flags. Finally it shows child 3 and updates the save counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PersianSupportForSilverlight;

public class RKSavingPanel : MonoBehaviour {

	public AudioSource recordingPlayer;
	public AudioSource recordingPlayer2;
	string RecordID;
	string SongID;
	bool voice1Saved;
	bool voice2Saved;
	RKDataTransfer dataTransfer;
	public GameObject noVoicePanel;
	// Use this for initialization
	void Start () {
		dataTransfer = GameObject.Find ("Data Transfer").GetComponent<RKDataTransfer>();
		// The IDs are captured once here, so saves go to the record that was current when the
		// panel first started.
		RecordID = dataTransfer.recordID;
		SongID = dataTransfer.songID;
	}

	void OnEnable(){
		voice1Saved = false;
		voice2Saved = false;
		gameObject.transform.GetChild (0).gameObject.SetActive (true);
		gameObject.transform.GetChild (1).gameObject.SetActive (true);
		gameObject.transform.GetChild (3).gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {



	}
	public void openPanel(){
		if (!Microphone.IsRecording (null)) {
			if (recordingPlayer.clip != null || recordingPlayer2.clip != null) {
				gameObject.SetActive (true);
			}else{
				noVoicePanel.SetActive(true);
			}
		}
	}

	public void closePanel(){
		gameObject.SetActive (false);
	}
	

	public void SaveRecord(){
		StartCoroutine (WaitForSave ());
	}
	IEnumerator WaitForSave(){
		gameObject.transform.GetChild (0).gameObject.SetActive (false);
		gameObject.transform.GetChild (1).gameObject.SetActive (false);
		gameObject.transform.GetChild (2).gameObject.SetActive (true);
		yield return new WaitForSeconds (0.003f);
		if (recordingPlayer.clip != null) {
			StartCoroutine (SaveVoice1 ());
		} else {
			// An empty slot counts as saved at once, so the wait below cannot stall on it.
			voice1Saved = true;
		}
		if (recordingPlayer2.clip != null) {
			StartCoroutine (SaveVoice2 ());
		} else {
			voice2Saved = true;
		}
		// Waits until both voices are saved.
		while (voice1Saved == false || voice2Saved == false) {
			yield return null;
		}
		gameObject.transform.GetChild (2).gameObject.SetActive (false);
		gameObject.transform.GetChild (3).gameObject.SetActive (true);
		// The song's counter goes up by one and the record copies the new value; for example, a
		// counter of 2 becomes 3 for both.
		PlayerPrefs.SetInt (SongID + "Last Save", PlayerPrefs.GetInt (SongID + "Last Save") + 1);
		PlayerPrefs.SetInt (RecordID + "Last Save", PlayerPrefs.GetInt (SongID + "Last Save"));
	}
	IEnumerator SaveVoice1(){
		voice1Saved = false;
		SavWav sv = new SavWav ();
		// The path is passed without an extension.
		string filePath = RKDictionary.savePath + RecordID + "/" + RecordID + "Voice1Record";
		
		sv.Save (filePath, recordingPlayer.clip, 1f);
		yield return new WaitForSeconds (0.01f);
		
		// Set only after Save returns and a short wait, which releases the loop in WaitForSave.
		voice1Saved = true;
	}
	
	IEnumerator SaveVoice2(){
		voice2Saved = false;
		SavWav sv = new SavWav ();
		string filePath = RKDictionary.savePath + RecordID + "/" + RecordID + "Voice2Record";
		
		sv.Save (filePath, recordingPlayer2.clip, 1f);
		yield return new WaitForSeconds (0.01f);
		
		voice2Saved = true;
	}
}
