/*
 * Pause button for the playback screen: it pauses or resumes the music together with whichever
 * recorded voice players have a clip, and keeps its own colours and the Play button's in step. The
 * Play and Stop buttons also read and write isPaused. Each frame it checks whether the music is
 * neither playing nor paused, and in that case ends any microphone recording and rewinds the
 * music.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKPause : MonoBehaviour
{
    GameObject playBtn;
    GameObject stopBtn;
    AudioSource musicPlayer;
    AudioSource recordingPlayer;
    AudioSource recordingPlayer2;
    GameObject symbol;
    GameObject recorderBtn;

    Color symbolStartColor;

    /// <summary>
    /// Public because RKPlay and RKStop set it; Update treats a player that is neither playing nor
    /// paused as stopped.
    /// </summary>
    public bool isPaused = false;

    // Use this for initialization
    void Start()
    {
        recordingPlayer = GameObject.Find("Recording Player").GetComponent<AudioSource>();
        recordingPlayer2 = GameObject.Find("Recording Player2").GetComponent<AudioSource>();
        symbol = gameObject.transform.GetChild(1).gameObject;
        symbolStartColor = symbol.GetComponent<Image>().color;
        musicPlayer = GameObject.Find("Music Player").GetComponent<AudioSource>();

        playBtn = GameObject.Find("Play");
        stopBtn = GameObject.Find("Stop");
        recorderBtn = GameObject.Find("Recorder");


        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            RKCommand();
        });

    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame while idle, so the rewind to 0 and the colour refresh repeat until
        // playback starts again.
        if (!musicPlayer.isPlaying && !isPaused)
        {
            playBtn.GetComponent<RKPlay>().colorChange();

            // null refers to the default microphone; a recording in progress is ended through the
            // Recorder button's own command.
            if (Microphone.IsRecording(null))
            {
                recorderBtn.GetComponent<RKRecorder>().RKCommand();
            }
            musicPlayer.time = 0;
        }
    }

    public void RKCommand()
    {

        if (!isPaused)
        {
            // Pausing is refused while the microphone is recording or nothing is playing; resuming
            // has no such check.
            if (musicPlayer.isPlaying && !Microphone.IsRecording(null))
            {
                musicPlayer.Pause();
                RecordedPause();
                isPaused = true;
            }
        }
        else
        {

            musicPlayer.UnPause();
            RecordedUnPause();
            isPaused = false;
        }

        // Both buttons are recoloured after every press, even when nothing changed.
        colorChange();
        playBtn.GetComponent<RKPlay>().colorChange();
    }


    //Color Changer
    public void colorChange()
	{
		if(isPaused){
			gameObject.GetComponent<Image> ().color = GetComponent<Button>().colors.pressedColor;
            symbol.GetComponent<Image>().color = Color.white;
		}
        else{
            gameObject.GetComponent<Image>().color = Color.white;
            symbol.GetComponent<Image>().color = symbolStartColor;
        }
	}

    /// <summary>
    /// Voice players without a clip are skipped, here and when resuming.
    /// </summary>
    void RecordedPause()
    {
        if (recordingPlayer.clip != null)
        {
            recordingPlayer.Pause();
        }
        if (recordingPlayer2.clip != null)
        {
            recordingPlayer2.Pause();
        }
    }
    void RecordedUnPause()
    {
        if (recordingPlayer.clip != null)
        {
            recordingPlayer.UnPause();
        }
        if (recordingPlayer2.clip != null)
        {
            recordingPlayer2.UnPause();
        }
    }
}
