/*
 * Shows the playback position against the song length as "MM : SS / MM : SS" on this object's
 * Text, waiting for a music clip before the total can be computed.
 */
using UnityEngine;
using System.Collections;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKTimer : MonoBehaviour {
	
	private AudioSource musicPlayer;
	Text timerLabel;
	float time;
	string totalTime;
	
	
	// Use this for initialization
	void Start () {
		musicPlayer = GameObject.Find ("Music Player").GetComponent<AudioSource>();
		timerLabel = gameObject.GetComponent<Text>();
		StartCoroutine (setTime ());
	}

	IEnumerator setTime(){
		while(musicPlayer.clip == null){
			yield return null;
		}
		// For example, a 125 s clip gives 2.08 minutes and 5 seconds, which are floored to "02 :
		// 05".
		float tminutes = musicPlayer.clip.length/60;
		float tseconds = musicPlayer.clip.length%60;
		totalTime = string.Format("{0:00}", Mathf.Floor(tminutes)) + " : " + string.Format("{0:00}", Mathf.Floor(tseconds));
	}
	
	// Update is called once per frame
	void Update () {
		time = musicPlayer.time;
		float minutes = time/60;
		float seconds = time%60;
		
		// Until totalTime is set, the part after the slash is empty.
		timerLabel.text = string.Format("{0:00}", Mathf.Floor(minutes)) + " : " + string.Format("{0:00}", Mathf.Floor(seconds)) + " / " + totalTime;
	}
}
