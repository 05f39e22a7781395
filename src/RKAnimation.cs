/*
 * Sweeps this UI image rightward from its start while fading it in, then fades it out, snaps it
 * back and repeats forever after an initial delay.
 */
using UnityEngine;
using System.Collections;

public class RKAnimation : MonoBehaviour {

	private GameObject colorBar;

	private Vector3 startPos;

	public float delay = 0f;

	public float speed = 0.03f;

	public float max = 450f;

	public float offset = 0.02f;

	// Use this for initialization
	void Start () {
		colorBar = this.gameObject;
		startPos = colorBar.transform.position;
		GetComponent<CanvasRenderer>().SetAlpha(0.0f);
		StartCoroutine(animationStart());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator animationStart(){
		yield return new WaitForSeconds(delay);
		while(true){	
			// With the defaults, 450 steps of 0.02 move it 9 units and take at least 450 × 0.03 =
			// 13.5 seconds.
			for (int i = 0; i < max; i++) {
				gameObject.GetComponent<UnityEngine.UI.Image> ().CrossFadeAlpha (1, 2, false);
				Vector3 temp = colorBar.transform.position;
				temp.x = temp.x+offset;
				colorBar.transform.position = temp;
				yield return new WaitForSeconds (speed);
			}
			gameObject.GetComponent<UnityEngine.UI.Image> ().CrossFadeAlpha (0, 0.3f, false);
			yield return new WaitForSeconds (0.3f);
			colorBar.transform.position = startPos;
		}

	}
}
