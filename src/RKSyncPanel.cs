/*
 * Panel for adjusting the music and voice sync delays held on the shared sync data object. Opening
 * it needs an idle microphone and pauses playback if it is running. While open, it refreshes the
 * millisecond labels and button states every frame, and setAndExit stops playback before closing.
 */
using UnityEngine;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKSyncPanel : MonoBehaviour {

	public Text musicOffset;
	public Text voice1Offset;
	public Text voice2Offset;
	public Button musicF;
	public Button musicB;
	public Button voice1F;
	public Button voice1B;
	public Button voice2F;
	public Button voice2B;
	private GameObject pauseBtn;
	private GameObject stopBtn;

	// Use this for initialization
	void Start () {
		interactibleManager ();	
	}

	/// <summary>
	/// The pause and stop buttons are looked up on each opening, so setAndExit relies on the panel
	/// having been enabled first.
	/// </summary>
	void OnEnable(){
		pauseBtn = GameObject.Find ("Pause");
		stopBtn = GameObject.Find ("Stop");
		// Checked first so that an already paused player is not sent another pause command.
		if(pauseBtn.GetComponent<RKPause>().isPaused == false){
			pauseBtn.GetComponent<RKPause>().RKCommand();
		}
		
	}

	/// <summary>
	/// Each forward button is usable only below 0.14 s and each back button only above 0; for
	/// example, a music delay of 0.14 disables musicF while musicB stays enabled.
	/// </summary>
	void interactibleManager(){
		if(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().musicDelay >= 0.14f){
			musicF.interactable = false;
		}
		else{
			musicF.interactable = true;
		}

		if(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().musicDelay <= 0f){
			musicB.interactable = false;
		}
		else{
			musicB.interactable = true;
		}
		if(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice1Delay >= 0.14f){
			voice1F.interactable = false;
		}
		else{
			voice1F.interactable = true;
		}
		
		if(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice1Delay <= 0f){
			voice1B.interactable = false;
		}
		else{
			voice1B.interactable = true;
		}
		if(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice2Delay >= 0.14f){
			voice2F.interactable = false;
		}
		else{
			voice2F.interactable = true;
		}
		
		if(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice2Delay <= 0f){
			voice2B.interactable = false;
		}
		else{
			voice2B.interactable = true;
		}
	}

	// Update is called once per frame
	void Update () {
		// The label shows the delay in milliseconds, rounded. For example 0.137 becomes "137 ms".
		musicOffset.text = Mathf.Round(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().musicDelay*1000f).ToString() + " ms";
		voice1Offset.text = Mathf.Round(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice1Delay*1000f).ToString() + " ms";
		voice2Offset.text = Mathf.Round(GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice2Delay*1000f).ToString() + " ms";

		// Repeated every frame so the buttons follow any change to the delays without a separate
		// notification.
		interactibleManager ();
	}

	public void openPanel(){
		if(!Microphone.IsRecording(null)){
			gameObject.SetActive(true);
		}
	}
	public void closePanel(){
		gameObject.SetActive (false);
	}
	public void setAndExit(){
		stopBtn.GetComponent<RKStop> ().RKCommand ();
		gameObject.SetActive (false);
	}
}
