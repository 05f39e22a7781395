/*
 * Makes a UI toggle route the playback source of whichever voice RKRecorder is recording through
 * the mixer group in EffectGroup, saving the choice in PlayerPrefs under keys built from the
 * record ID and this object's name. OnEnable restores the toggle from those keys. Any change,
 * including that restore, runs AssignEffect to set the output group, the saved values and the
 * button color.
 */
using UnityEngine;
using UnityEngine.Audio;

public class RKEffectOn : MonoBehaviour {

	/// <summary>
	/// Must be assigned before the toggle turns on, since its name is stored as the voice's
	/// assigned effect.
	/// </summary>
	public AudioMixerGroup EffectGroup;
	private GameObject recorderBtn;
	private AudioSource recordingPlayer;
	private AudioSource recordingPlayer2;

	public Color colorForOn;

	private RKDataTransfer dataTransfer;

	// Use this for initialization
	void Awake () {
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
		recordingPlayer = GameObject.Find("Recording Player").GetComponent<AudioSource>();
		recordingPlayer2 = GameObject.Find("Recording Player2").GetComponent<AudioSource>();
		recorderBtn = GameObject.Find("Recorder");

		this.gameObject.GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener(delegate {
			AssignEffect();
		});
	}

	void OnEnable(){

		// Each half acts only when its voice matches recordingOnVoice2, and the toggle is set only
		// when it differs, so AssignEffect runs only on a real change.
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


	// Update is called once per frame
	void Update () {
		
		
	}

	public void AssignEffect(){
		colorChange();

		if(gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){

			if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				recordingPlayer2.outputAudioMixerGroup = EffectGroup;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice2Assigned",1);
				PlayerPrefs.SetString(dataTransfer.recordID+"AssignedEffectForVoice2",EffectGroup.name);
			}else{
				recordingPlayer.outputAudioMixerGroup = EffectGroup;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice1Assigned",1);
				PlayerPrefs.SetString(dataTransfer.recordID+"AssignedEffectForVoice1",EffectGroup.name);
			}
			
		}else{

			if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
				// A null group sends the source straight to the listener, which removes any
				// effect. The shared AssignedEffectForVoice2 key is deleted even if another toggle
				// set it.
				recordingPlayer2.outputAudioMixerGroup = null;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice2Assigned",0);
				PlayerPrefs.DeleteKey(dataTransfer.recordID+"AssignedEffectForVoice2");
			}else{
				recordingPlayer.outputAudioMixerGroup = null;
				
				PlayerPrefs.SetInt(dataTransfer.recordID+"Effect"+this.gameObject.name+"OnVoice1Assigned",0);
				PlayerPrefs.DeleteKey(dataTransfer.recordID+"AssignedEffectForVoice1");
			}

		}
	}

	void colorChange(){
		
		if(gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn){
			// Child index 1 must hold an Image, tinted colorForOn when the toggle is on and white
			// when it is off.
			gameObject.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = colorForOn;
		}else{
			gameObject.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().color = Color.white;
		}
	}
	
}
