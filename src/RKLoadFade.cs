/*
 * Fades a panel in over speed seconds while showing optional loading indicators, then starts
 * loading the scene named levelName asynchronously.
 */
using UnityEngine;
using System.Collections;

public class RKLoadFade : MonoBehaviour {

	public static RKLoadFade loadScene;

	public GameObject fadePanel;

	public string levelName;

	public float speed = 0.7f;

	public GameObject loadingCircle;

	public GameObject loadingText;

	// Use this for initialization
	void Start () {
		// Set in Start, so calling load() through this field works only after Start has run. With
		// several instances, the last one to start wins.
		loadScene = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void load(){
		StartCoroutine(fadeIn());
	}

	IEnumerator fadeIn(){
		fadePanel.SetActive(true);
		// These indicators are optional, and any that are unassigned are skipped.
		if(loadingCircle){
			loadingCircle.SetActive(true);
		}
		if(loadingText){
			loadingText.SetActive(true);
		}
		fadePanel.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
		if(fadePanel.GetComponent<UnityEngine.UI.Image>() != null){
			fadePanel.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1, speed, false);
		}else if(fadePanel.GetComponent<UnityEngine.UI.Text>() != null){
			fadePanel.GetComponent<UnityEngine.UI.Text>().CrossFadeAlpha(1, speed, false);
		}
		yield return new WaitForSeconds(speed);
		Application.LoadLevelAsync(levelName);
	}
}
