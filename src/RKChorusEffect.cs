/*
 * Makes a UI toggle switch a chorus filter on the playback source of whichever voice RKRecorder is
 * recording, and saves that choice in PlayerPrefs under keys built from the current record ID and
 * this object's name. Enabling the object restores the toggle from those keys. Changing the
 * toggle, whether by the user or by that restore, calls AssignEffect, which sets the filter, the
 * saved flags and the button color.
 */
using UnityEngine;

public class RKChorusEffect : MonoBehaviour {

	// Use this for initialization
	
	private GameObject recorderBtn;
	private AudioSource recordingPlayer;
	private AudioSource recordingPlayer2;

	public Color colorForOn;

	private RKDataTransfer dataTransfer;

	void Awake(){

		// These lookups by name need all four objects in the scene. Awake runs before OnEnable, so
		// they are ready for the restore there.
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
		recordingPlayer = GameObject.Find("Recording Player").GetComponent<AudioSource>();
		recordingPlayer2 = GameObject.Find("Recording Player2").GetComponent<AudioSource>();
		recorderBtn = GameObject.Find("Recorder");
		
		this.gameObject.GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener(delegate {
			AssignEffect();
		});
	}

	void OnEnable(){

		// Only the half that matches the voice being recorded has any effect; the other half's
		// inner test is false. Example: while recording voice 2 with its flag at 1, the toggle
		// turns on, whatever voice 1's flag says.
		if(PlayerPrefs.GetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice2Assigned") ==1 ){
			if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				if(!gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){
					gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
				}
			}
		}else{
			if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				if(gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){
					gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = false;
				}
			}
		}

		if(PlayerPrefs.GetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice1Assigned") == 1 ){
			
			if(!recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				if(!gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){
					gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
				}
			}
		}else{
			if(!recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				if(gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){
					gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = false;
				}
			}
		}
	}


	void Update () {
		
		
	}

	public void AssignEffect(){
		colorChange();
		

		if(gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){

			if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				recordingPlayer2.GetComponent<AudioChorusFilter>().enabled = true;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice2Assigned",1);
				// Every effect toggle on the record shares this per-voice key, so the latest
				// toggle to turn on names the effect and any toggle that turns off deletes it.
				PlayerPrefs.SetString(dataTransfer.recordID+"AssignedEffectForVoice2","Chorus");
			}else{
				recordingPlayer.GetComponent<AudioChorusFilter>().enabled = true;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice1Assigned",1);
				PlayerPrefs.SetString(dataTransfer.recordID+"AssignedEffectForVoice1","Chorus");
			}

		}else{

			if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				recordingPlayer2.GetComponent<AudioChorusFilter>().enabled = false;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice2Assigned",0);
				PlayerPrefs.DeleteKey(dataTransfer.recordID+"AssignedEffectForVoice2");
			}else{
				recordingPlayer.GetComponent<AudioChorusFilter>().enabled = false;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice1Assigned",0);
				PlayerPrefs.DeleteKey(dataTransfer.recordID+"AssignedEffectForVoice1");
			}
		}
	}

	void colorChange(){

		if(gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){
			// Child index 1 must hold an Image, which shows the toggle's state as colorForOn or
			// white.
			gameObject.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = colorForOn;
		}else{
			gameObject.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = Color.white;
		}
	}
}
