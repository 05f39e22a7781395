using UnityEngine;

/// <summary>
/// Confirmation before recording. Recording starts the recorder and then hides this panel.
/// </summary>
public class RKRecordingPanel : MonoBehaviour {
	GameObject recorderBtn;
	// Use this for initialization
	void Start () {
		recorderBtn = GameObject.Find ("Recorder");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void closePanel(){
		gameObject.SetActive (false);
	}

	public void recordNow(){
		recorderBtn.GetComponent<RKRecorder> ().RKCommand ();
		gameObject.SetActive (false);
	}
}
