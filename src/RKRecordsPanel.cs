/*
 * Panel for picking the voice slot. It opens only while the microphone is idle, and its switches
 * set the recorder's recordingOnVoice2 flag, which decides the slot the recorder records into and
 * the slot the delete panel clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKRecordsPanel : MonoBehaviour {
	public Toggle voice1;
	public Toggle voice2;
	GameObject recorderBtn;
	// Use this for initialization
	void Start () {
		recorderBtn = GameObject.Find ("Recorder");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void closePanel(){
		gameObject.SetActive (false);
	}
	public void openPanel(){
		if (!Microphone.IsRecording (null)) {
			gameObject.SetActive (true);
		}
		
	}
	
	public void switchtoVoice2(){
		recorderBtn.GetComponent<RKRecorder> ().recordingOnVoice2 = true;
	}
	public void switchtoVoice1(){
		recorderBtn.GetComponent<RKRecorder> ().recordingOnVoice2 = false;
	}
}
