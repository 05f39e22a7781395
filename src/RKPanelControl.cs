using UnityEngine;

public class RKPanelControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void openPanel(){
		gameObject.SetActive(true);
	}

	public void closePanel(){
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Records that the channel link was opened, then hands the link to the OS.
	/// </summary>
	public void openBeatupTele(){
		PlayerPrefs.SetInt("Tele",1);

		Application.OpenURL("tg://resolve?domain=example_channel");
	}


}
