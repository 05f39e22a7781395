/*
 * Shows this UI element fully opaque, then after initialDelay seconds fades it out over speed
 * seconds and deactivates it.
 */
using UnityEngine;
using System.Collections;

public class RKFadeOut : MonoBehaviour {

	public float initialDelay = 0.7f;

	public float speed = 1f;

	// Use this for initialization
	void Start () {
		gameObject.SetActive(true);
		GetComponent<CanvasRenderer>().SetAlpha(1.0f);
		StartCoroutine(fadeOut());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator fadeOut(){
		yield return new WaitForSeconds(initialDelay);
		if(gameObject.GetComponent<UnityEngine.UI.Image>() != null){
			gameObject.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0, speed, false);
		}else if(gameObject.GetComponent<UnityEngine.UI.Text>() != null){
			gameObject.GetComponent<UnityEngine.UI.Text>().CrossFadeAlpha(0, speed, false);
		}
		// Waiting for the fade's duration lets it finish before the object is deactivated.
		yield return new WaitForSeconds(speed);
		gameObject.SetActive(false);
	}

}
