/*
 * Settings panel that labels and colours itself for voice 1 or voice 2 each time it is shown,
 * following the Recorder's recordingOnVoice2 flag, and that will not open while the microphone is
 * recording.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RKSettingsPanel : MonoBehaviour
{

    GameObject recorderBtn;

    public Text state;

    public Color voice1Blue;
    public Color voice2Orange;

    public Image stateImage;

    public Image fillArea;

    public Color voice1fill;
    public Color voice2fill;


    // Use this for initialization
    void Start()
    {

    }


    /// <summary>
    /// Runs on every activation, so a change of voice track shows up the next time the panel opens.
    /// </summary>
    void OnEnable()
    {
        recorderBtn = GameObject.Find("Recorder");
        if (recorderBtn.GetComponent<RKRecorder>().recordingOnVoice2){
            state.text = "VOICE 2";
            stateImage.color = voice2Orange;
            fillArea.color = voice2fill;
        }
        else{
            state.text = "VOICE 1";
            stateImage.color = voice1Blue;
            fillArea.color = voice1fill;
        }
    }




    // Update is called once per frame
    void Update()
    {

    }

    public void openPanel()
    {
        if (!Microphone.IsRecording(null))
        {
            gameObject.SetActive(true);
        }
    }

}
