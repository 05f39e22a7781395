/*
 * Handles the phone's back key. The first press closes the first active panel in panels; when none
 * is open, it pops the newest entry from each RKDataTransfer history list and loads the previous
 * scene through RKLoadFade. It needs a 'Data Transfer' object that already holds at least two
 * scene names.
 */
using UnityEngine;

//this script handles values when back button of the phone pressed, and shows respective views
public class RKNavigateHandler : MonoBehaviour {
	public GameObject whiteLoad;
	public GameObject loadingCircle;
	//make sure order of items in level and Panels array is the same (panel that showd when its scene load should be near its item in Panels)
	public GameObject[] panels;
	//Stores level name at position before the last level 
	public string backedScene;

	//these variables are used when you back from item to item imemdiatly which cose manupilate 
	bool readyToExit;
	bool isBacking;

	RKDataTransfer dataTransfer;

	//Start is called when the scene loaded
	void Start () {
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
		// The second-to-last entry is the scene to return to: with history [Home, SongsList, X]
		// this is SongsList. With fewer than two entries this line throws.
		backedScene = dataTransfer.LastSceneName[dataTransfer.LastSceneName.Count-2];
	}
	
	//Update is called every frame if the script is enabled
	void Update () {
		//when back button pressed
		if(Input.GetKeyDown(KeyCode.Escape))
		{

			readyToExit = true;
			//if there are panels that show use which is near it and set them to unactive 
			for(int i = 0; i < panels.Length; i++)
			{

				if(panels[i] && panels[i].activeSelf)
				{
					panels[i].SetActive(false);
					readyToExit = false;
					break;
				}
			}
			if(readyToExit)
			{
				//to be sure that back one page will happens just once we will remove one page
				if(isBacking == false)
				{
					dataTransfer.LastSceneName.RemoveAt(dataTransfer.LastSceneName.Count-1);
					dataTransfer.manifest.RemoveAt(dataTransfer.manifest.Count-1);
					dataTransfer.front.RemoveAt(dataTransfer.front.Count-1);
					isBacking = true;
				}
				//retrieve the backest page (before last page)
				RKLoadFade.loadScene.levelName = backedScene;
				RKLoadFade.loadScene.fadePanel = whiteLoad; 
				RKLoadFade.loadScene.loadingCircle = loadingCircle; 
				RKLoadFade.loadScene.load();
				readyToExit = false;
		    }
		}
	}
	//this is infooter, used when the back button into footer pressed
	public void backToHome()
	{
		RKLoadFade.loadScene.levelName = "Bazaarche";
		RKLoadFade.loadScene.fadePanel = whiteLoad; 
		RKLoadFade.loadScene.loadingCircle = loadingCircle; 
		RKLoadFade.loadScene.load();
	}
}
