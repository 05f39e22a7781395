/*
 * Seek bar for the song: while not being dragged it follows the music's position, and on release
 * it moves the music and both voice players to the chosen point. Positions are measured from the
 * sync delays held on the "Synce Data" object, so 0 on the slider corresponds to each track's
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKSlider : MonoBehaviour
{
    AudioSource musicPlayer;
    AudioSource recordingPlayer;
    AudioSource recordingPlayer2;

    Slider sliderBar;

    /// <summary>
    /// True between press and release; while it is set, Update stops moving the handle so it does
    /// not fight the drag.
    /// </summary>
    public bool isSliding;

    // Use this for initialization
    void Start()
    {
        sliderBar = gameObject.GetComponent<Slider>(); // this is your slider
        musicPlayer = GameObject.Find("Music Player").GetComponent<AudioSource>();
        recordingPlayer = GameObject.Find("Recording Player").GetComponent<AudioSource>();
        recordingPlayer2 = GameObject.Find("Recording Player2").GetComponent<AudioSource>();



    }

    // Update is called once per frame
    void Update()
    {
        if (!isSliding && musicPlayer.clip != null)
        {
        	// Position takes the music delay off the time, e.g. 30 s less a 2 s delay in a 120 s
        	// clip gives about 0.23.
        	sliderBar.normalizedValue = (musicPlayer.time - GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay) / musicPlayer.clip.length;
        }
    }


    /// <summary>
    /// Start of a drag; ignored while the microphone records, so the handle keeps following
    /// playback.
    /// </summary>
    public void changeTimeOfPlay()
    {
        if (!Microphone.IsRecording(null))
        {
            isSliding = true;
        }
    }

    public void playAtTime()
    {
        if (!Microphone.IsRecording(null))
        {
           		// Reverses the mapping used in Update: for example, 0.25 of a 120 s clip with a 2
           		// s music delay seeks to 32 s.
           		musicPlayer.time = sliderBar.normalizedValue * musicPlayer.clip.length + GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay;
                if(recordingPlayer.clip != null)
                {
                    // Voice tracks use the music clip's length, so they move to the same point on
                    // the song's timeline plus their own delay, for example 30 s + 0.5 s = 30.5 s.
                    recordingPlayer.time = sliderBar.normalizedValue * musicPlayer.clip.length + GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay;
                }
                if (recordingPlayer2.clip != null)
                {
                    recordingPlayer2.time = sliderBar.normalizedValue * musicPlayer.clip.length + GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay;
                }
            // isSliding is cleared only when not recording, matching changeTimeOfPlay, which sets
            // it only then.
            isSliding = false;
        }

        Debug.Log("Music: " + musicPlayer.time);
        Debug.Log("Record: " + recordingPlayer.time);
    }
}
