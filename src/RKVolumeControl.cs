/*
 * Volume slider for either the music or the active voice track, chosen by isForVoice and, for
 * voice, by the Recorder's recordingOnVoice2 flag. Moving the slider sets the matching AudioSource
 * volume and saves it in PlayerPrefs under the current recordID.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKVolumeControl : MonoBehaviour
{
    AudioSource musicPlayer;
    AudioSource recordingPlayer;
    AudioSource recordingPlayer2;

    GameObject recorderBtn;
    public bool isForVoice;  //declares if it's for volume of voice or volume of music

    RKDataTransfer dataTransfer;

    // Use this for initialization
    void Start()
    {
        dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
        musicPlayer = GameObject.Find("Music Player").GetComponent<AudioSource>();

        // The music slider is set before the listener is added, so this first sync saves nothing.
        if (!isForVoice)
        {
            gameObject.GetComponent<Slider>().normalizedValue = musicPlayer.volume;
        }

        gameObject.GetComponent<Slider>().onValueChanged.AddListener(delegate {
            changeVolume();
        });

    }


    /// <summary>
    /// Unity runs OnEnable before Start, so the voice players and the Recorder are found before the
    /// listener exists; each later activation sets the slider again to the active voice track's
    /// volume.
    /// </summary>
    void OnEnable()
    {
        recordingPlayer = GameObject.Find("Recording Player").GetComponent<AudioSource>();
        recordingPlayer2 = GameObject.Find("Recording Player2").GetComponent<AudioSource>();
        recorderBtn = GameObject.Find("Recorder");




        if(isForVoice){
            if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
                gameObject.GetComponent<Slider>().normalizedValue = recordingPlayer2.volume;
            }
            else{
                gameObject.GetComponent<Slider>().normalizedValue = recordingPlayer.volume;
            }
        }
    }

    /// <summary>
    /// The target is chosen at each change, so switching voice tracks redirects the slider; the
    /// keys are recordID plus "MusicVol", "Voice2Vol" or "Voice1Vol".
    /// </summary>
    public void changeVolume(){
        if(!isForVoice){
            musicPlayer.volume = gameObject.GetComponent<Slider>().normalizedValue;
			PlayerPrefs.SetFloat(dataTransfer.recordID + "MusicVol", musicPlayer.volume);
        }
        else if(recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
            recordingPlayer2.volume = gameObject.GetComponent<Slider>().normalizedValue;
			PlayerPrefs.SetFloat(dataTransfer.recordID + "Voice2Vol", recordingPlayer2.volume);
        }
        else{
            recordingPlayer.volume = gameObject.GetComponent<Slider>().normalizedValue;
			PlayerPrefs.SetFloat(dataTransfer.recordID + "Voice1Vol", recordingPlayer.volume);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
