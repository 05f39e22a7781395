/*
 * Drives recording from the record button. A click opens the start panel, or the finish panel
 * while the microphone runs. RKCommand then toggles a take: starting one resets playback through
 * the stop and play buttons and records the microphone for the song's length into the slot chosen
 * by recordingOnVoice2, while stopping ends it and assigns the captured clip. Every frame the
 * radial bar and label reflect the active slot, and a take also ends when the music stops on its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKRecorder : MonoBehaviour {
	GameObject pauseBtn;
	GameObject playBtn;
	GameObject stopBtn;
	AudioSource musicPlayer;
	AudioSource recordingPlayer;
	AudioSource recordingPlayer2;
	public AudioClip recordClip;
	GameObject symbol;
	Color symbolStartColor;
	public bool recordingOnVoice2;
	public GameObject recordingPanel;
	public GameObject recordingFinishPanel;
	public Text state;
	/// <summary>
	/// True from the start of a take until it is stopped by command or the music ends; it guards
	/// the one-time clip hand-off in Update.
	/// </summary>
	bool RKRecording;
	Image recordBar;
	
	// Use this for initialization
	void Start () {
		symbol = gameObject.transform.GetChild (1).gameObject;
		symbolStartColor = symbol.GetComponent<Image> ().color;
		recordingPlayer = GameObject.Find ("Recording Player").GetComponent<AudioSource> ();
		recordingPlayer2 = GameObject.Find ("Recording Player2").GetComponent<AudioSource> ();
		musicPlayer = GameObject.Find ("Music Player").GetComponent<AudioSource> ();
		pauseBtn = GameObject.Find ("Pause");
		playBtn = GameObject.Find ("Play");
		stopBtn = GameObject.Find ("Stop");
		recordBar = gameObject.transform.GetChild (2).GetComponent<Image>();
		recordBar.type = Image.Type.Filled;
		recordBar.fillMethod = Image.FillMethod.Radial360;
		recordBar.fillAmount = 0;
		gameObject.GetComponent<Button> ().onClick.AddListener (() => {	openPanel();});
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		recordState ();
	}

	/// <summary>
	/// Shows which slot is active and fills the bar completely when that slot already holds a clip,
	/// or empties it otherwise.
	/// </summary>
	void recordState(){
		if (recordingOnVoice2) {
			state.text = "VOICE2";
			if(recordingPlayer2.clip != null){
				recordBar.fillAmount = 1;
			}
			else{
				recordBar.fillAmount =0;
			}
		} else {
			state.text = "VOICE1";
			if(recordingPlayer.clip != null){
				recordBar.fillAmount = 1;
			}
			else{
				recordBar.fillAmount =0;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		recordState ();
		// When the song stops by itself during a take, the captured clip is assigned to the active
		// slot once.
		if (RKRecording) {
			if (!musicPlayer.isPlaying) {
				colorChange ();
				if (recordingOnVoice2 == false) {
					recordingPlayer.clip = recordClip;
				} else {
					recordingPlayer2.clip = recordClip;
				}
				RKRecording = false;
			}
		}
		if (Microphone.IsRecording (null)) {
			// While recording, this overrides recordState's fill with song progress: 30 s into a
			// 120 s song gives 0.25.
			recordBar.fillAmount = musicPlayer.time/musicPlayer.clip.length;
			recordBar.color = new Color32(255,83,83,255);
		}
	}
	public void openPanel(){

		if (!Microphone.IsRecording (null)) {
			recordingPanel.SetActive(true);
		}
		else {
			recordingFinishPanel.SetActive(true);
		}
	}

	public void RKCommand(){
		if (recordingOnVoice2 == false) {
			if (!Microphone.IsRecording (null)) {
				RKRecording = true;
				// Clearing the slot first means its clip stays empty until the take ends.
				recordingPlayer.clip = null;
				stopBtn.GetComponent<RKStop> ().RKCommand ();
				playBtn.GetComponent<RKPlay> ().RKCommand ();
				// Records from the default device without looping, at 16000 Hz, for the song
				// length truncated to whole seconds; for example, 183.7 s gives 183 s.
				recordClip = Microphone.Start (null, false, (int)musicPlayer.clip.length, 16000);
				
			} else {
				RKRecording = false;
				stopBtn.GetComponent<RKStop> ().RKCommand ();
				Microphone.End (null);
				recordingPlayer.clip = recordClip;

			}
		}
		else{
			if (!Microphone.IsRecording (null)) {
				RKRecording = true;
				recordingPlayer2.clip = null;
				stopBtn.GetComponent<RKStop> ().RKCommand ();
				playBtn.GetComponent<RKPlay> ().RKCommand ();
				recordClip = Microphone.Start (null, false, (int)musicPlayer.clip.length, 16000);
			} else {
				RKRecording = false;
				stopBtn.GetComponent<RKStop> ().RKCommand ();
				Microphone.End (null);
				recordingPlayer2.clip = recordClip;
				
			}
		}

		colorChange ();
	}
	public void colorChange(){
		if (Microphone.IsRecording (null)) {
			gameObject.GetComponent<Image>().color = gameObject.GetComponent<Button>().colors.pressedColor;
			symbol.GetComponent<Image>().color = Color.white;
		} else {
			gameObject.GetComponent<Image>().color = Color.white;
			symbol.GetComponent<Image>().color = symbolStartColor;
		}
	}
}
