/*
 * Play button: starts the music and any loaded voice tracks from their sync delays, or resumes
 * through the Pause button when paused, and colours itself according to whether the music is
 * playing. The delays come from the RKSyncData component on the "Synce Data" object, which is
 * looked up again on each press.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKPlay : MonoBehaviour
{
    GameObject pauseBtn;
    GameObject stopBtn;
    AudioSource musicPlayer;
    AudioSource recordingPlayer;
    AudioSource recordingPlayer2;
    GameObject symbol;
    Color symbolStartColor;
    // Use this for initialization
    void Start()
    {
        recordingPlayer = GameObject.Find("Recording Player").GetComponent<AudioSource>();
        recordingPlayer2 = GameObject.Find("Recording Player2").GetComponent<AudioSource>();
        symbol = gameObject.transform.GetChild(1).gameObject;
        symbolStartColor = symbol.GetComponent<Image>().color;
        musicPlayer = GameObject.Find("Music Player").GetComponent<AudioSource>();

        pauseBtn = GameObject.Find("Pause");
        stopBtn = GameObject.Find("Stop");

        gameObject.GetComponent<Button>().onClick.AddListener (() => {
			RKCommand (); 
		});
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void RKCommand()
    {
        // When paused, the press is routed to RKPause.RKCommand, so music and voices resume from
        // where they stopped instead of restarting.
        if(!pauseBtn.GetComponent<RKPause>().isPaused){
            if (!musicPlayer.isPlaying)
            {
                // A fresh start begins musicDelay seconds into the clip; for example, a 1.5 s
                // delay skips the first 1.5 s. If the music is already playing, the press only
                // refreshes the colours.
                musicPlayer.time = GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay;
                musicPlayer.Play();
                pauseBtn.GetComponent<RKPause>().isPaused = false;
                RecordedPlay();
            }
        }
        else{
            pauseBtn.GetComponent<RKPause>().RKCommand();
        }

        colorChange();
    }


    //Color Changer
    public void colorChange()
	{
		// The colour follows the player's actual state, which is why RKPause and RKStop call this
		// after changing that state.
		if(musicPlayer.isPlaying){
			gameObject.GetComponent<Image> ().color = GetComponent<Button>().colors.pressedColor;
            symbol.GetComponent<Image>().color = Color.white;
		}
        else{
            gameObject.GetComponent<Image>().color = Color.white;
            symbol.GetComponent<Image>().color = symbolStartColor;
        }
	}


    /// <summary>
    /// Each voice track with a clip starts at its own delay, so the three sources line up by their
    /// offsets.
    /// </summary>
    void RecordedPlay(){
        if (recordingPlayer.clip != null)
        {
            recordingPlayer.time = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay;
            recordingPlayer.Play();
        }
        if (recordingPlayer2.clip != null)
        {
            recordingPlayer2.time = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay;
            recordingPlayer2.Play();
        }
    }
}
