/*
 * Stop button: halts the music and any voice players that have clips, parks each at its sync
 * delay, clears the pause state and refreshes the Play and Pause colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKStop : MonoBehaviour
{
    GameObject pauseBtn;
    GameObject playBtn;
    GameObject recorderBtn;
    AudioSource musicPlayer;
    AudioSource recordingPlayer;
    AudioSource recordingPlayer2;
    // Use this for initialization
    void Start()
    {
        recordingPlayer = GameObject.Find("Recording Player").GetComponent<AudioSource>();
        recordingPlayer2 = GameObject.Find("Recording Player2").GetComponent<AudioSource>();
        musicPlayer = GameObject.Find("Music Player").GetComponent<AudioSource>();
        pauseBtn = GameObject.Find("Pause");
        playBtn = GameObject.Find("Play");
        recorderBtn = GameObject.Find("Recorder");

        gameObject.GetComponent<Button>().onClick.AddListener (() => {
			stop (); 
		});
    }
    // Update is called once per frame
    void Update()
    {

    }

	/// <summary>
	/// Button presses are ignored while the microphone is recording.
	/// </summary>
	void stop(){
		if (!Microphone.IsRecording(null))
		{
			RKCommand();
		}

	}

    /// <summary>
    /// Public entry point with no microphone check; RKExportWav calls it directly to reset playback
    /// before an export run.
    /// </summary>
    public void RKCommand(){
        // The pause flag is cleared first so RKPause shows its unpaused colours and a later Play
        // press starts fresh.
        pauseBtn.GetComponent<RKPause>().isPaused = false;
        pauseBtn.GetComponent<RKPause>().colorChange();
        musicPlayer.Stop();
        // Parking at musicDelay makes the next Play begin at the point the sync settings expect.
        musicPlayer.time = GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay;
        playBtn.GetComponent<RKPlay>().colorChange();
        RecordedStop();
    }

	void RecordedStop(){
		if (recordingPlayer.clip != null)
        {
            recordingPlayer.Stop();
            recordingPlayer.time = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay;
        }
        if (recordingPlayer2.clip != null)
        {
            recordingPlayer2.Stop();
            recordingPlayer2.time = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay;
        }
	}
}
