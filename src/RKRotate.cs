/*
 * Spins this object while it is enabled: every 0.03 seconds it turns by 3.6 degrees times the tick
 * count, and it stops after 3000 ticks.
 */
using UnityEngine;
using System.Collections;

public class RKRotate : MonoBehaviour {

	void OnEnable() {
		StartCoroutine("rotate");
	}

	void OnDisable() {
		StopCoroutine("rotate");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator rotate(){

		int time = 0;
		while(time != 3000){
			gameObject.transform.Rotate(0,0,360*time*0.01f);
			time++;
			yield return new WaitForSeconds(0.03f);
		}

	}

}
