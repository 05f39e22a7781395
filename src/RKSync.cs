/*
 * Sync controls that shift the music, voice 1 or voice 2 delay on the shared RKSyncData by this
 * button's offset and save the new value in PlayerPrefs under the current recordID. The private
 * delay fields copy the shared values and are refreshed whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKSync : MonoBehaviour
{
    /// <summary>
    /// The step added per press, set on each button instance; a negative value moves the delay the
    /// other way.
    /// </summary>
    public float offset;
	float musicDelay;
	float voice1Delay;
	float voice2Delay;
	RKDataTransfer dataTransfer;
    // Use this for initialization
    void Start()
    {
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
		musicDelay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay;
		voice1Delay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay;
		voice2Delay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay;
    }

    public void syncMusic(){
        // Changes accumulate: with offset 0.1, a delay of 2.0 becomes 2.1.
        GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay += offset;
		musicDelay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay;
		// The key is recordID followed by the delay name, so each recording keeps its own offsets.
		PlayerPrefs.SetFloat(dataTransfer.recordID + "musicDelay", musicDelay);
    }

    public void syncVoice1(){
        GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay += offset;
		voice1Delay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay;
		PlayerPrefs.SetFloat(dataTransfer.recordID + "voice1Delay", voice1Delay);
    }

    public void syncVoice2(){
        GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay += offset;
		voice2Delay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay;
		PlayerPrefs.SetFloat(dataTransfer.recordID + "voice2Delay", voice2Delay);
    }

	/// <summary>
	/// Sets all three delays to zero and saves the zeros, so this recording's saved values are
	/// overwritten rather than removed.
	/// </summary>
	public void reset(){
		GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay = 0;
		voice1Delay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice1Delay;
		GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay = 0;
		voice2Delay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().voice2Delay;
		GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay = 0;
		musicDelay = GameObject.Find("Synce Data").GetComponent<RKSyncData>().musicDelay;
		PlayerPrefs.SetFloat(dataTransfer.recordID + "musicDelay", musicDelay);
		PlayerPrefs.SetFloat(dataTransfer.recordID + "voice1Delay", voice1Delay);
		PlayerPrefs.SetFloat(dataTransfer.recordID + "voice2Delay", voice2Delay);
	}
}
