/*
 * Hides this UI element at start, then after initialDelay seconds fades it to full opacity over
 * speed seconds.
 */
using UnityEngine;
using System.Collections;

public class RKFade : MonoBehaviour {

	public float initialDelay = 0.7f;

	public float speed = 1f;

	// Use this for initialization
	void Start () {
		GetComponent<CanvasRenderer>().SetAlpha(0.0f);
		StartCoroutine(fadeIn());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator fadeIn(){
		yield return new WaitForSeconds(initialDelay);
		// An Image takes priority: a Text fades only when no Image is present, and with neither,
		// nothing happens.
		if(gameObject.GetComponent<UnityEngine.UI.Image>() != null){
			gameObject.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1, speed, false);
		}else if(gameObject.GetComponent<UnityEngine.UI.Text>() != null){
			gameObject.GetComponent<UnityEngine.UI.Text>().CrossFadeAlpha(1, speed, false);
		}
	}

}
