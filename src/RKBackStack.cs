/*
 * Handles the Escape key as a back button: each press closes the first open panel in the panels
 * array, and only when none was open does it show the exit panel or, lacking one, load the
 * fallback scene.
 */
using UnityEngine;

public class RKBackStack : MonoBehaviour {
	public GameObject[] panels;
	public GameObject exitPanel;
	public string backedScene;
	bool readyToExit;

	// Use this for initialization
	void Start () {
		readyToExit = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			for(var i=0; i < panels.Length; i++){
				if(panels[i]){
					if(panels[i].activeSelf){
						panels[i].SetActive(false);
						readyToExit = false;
						break;
					}
				}
				
			}
			if(readyToExit){
				if(exitPanel){
					exitPanel.SetActive(true);
				}
				else{
					if(backedScene == string.Empty){
						Application.LoadLevel("Home");
					}
					else{
						Application.LoadLevel(backedScene);
					}
				}
			}
			// readyToExit is reset after every press, so the next press can exit once no panel
			// remains open.
			readyToExit = true;
			
		}
	}

	public void backToHome(){
		Application.LoadLevel ("Home");
	}
	public void closePanel(){
		exitPanel.SetActive (false);
	}
}
