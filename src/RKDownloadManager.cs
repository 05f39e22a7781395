/*
 * Builds the downloads screen by listing every folder under the download path, newest write time
 * first. Each folder gets a clone of a template row. The row, its first two children, its
 * RKRecordID and its RKSongDataKeeper are named after the folder, which is the song ID. Escape
 * closes the first open panel in panels, or leaves the scene when none is open; back leaves at
 * once.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;


public class RKDownloadManager : MonoBehaviour {

	RKDataTransfer dataTransfer;

	public GameObject refObj;
	public GameObject noDownloads;
	public GameObject whiteLoad;
	public GameObject loadingCircle;


	bool readyToExit = false;

	public GameObject []panels;

	// Use this for initialization
	void Start () {
		
		dataTransfer = GameObject.Find ("Data Transfer").GetComponent<RKDataTransfer> ();

		DirectoryInfo dir = new DirectoryInfo (RKDictionary.DownloadPath);
		
		// Creating a missing folder lets the listing below find it empty, so the no-downloads
		// panel shows.
		if(!dir.Exists) {
			Directory.CreateDirectory(RKDictionary.DownloadPath);
		}
		
		List<DirectoryInfo> listOfDir = dir.GetDirectories().OrderByDescending(d => d.LastWriteTime).ToList();
		
		if (listOfDir.Count == 0) {
			
			noDownloads.SetActive (true);
			
		} else {
			
			noDownloads.SetActive (false);
			
			foreach (DirectoryInfo f in listOfDir) {
				
				
				string tempDirName = f.Name;
				
				
				GameObject newObj = Instantiate (refObj);
				newObj.transform.SetParent (refObj.transform.parent);
				newObj.transform.localScale = refObj.transform.localScale;
				newObj.name = tempDirName;
				// Children carry the ID as their name because RKDeleteDownloaded reads the clicked
				// object's name as the record ID.
				newObj.transform.GetChild (0).gameObject.name = tempDirName;
				newObj.transform.GetChild (1).gameObject.name = tempDirName;
				// The title comes from the "<id>SongName" key that RKDownloadAndSave stored after
				// a successful download.
				newObj.transform.GetChild (2).GetComponent<Text> ().text = PlayerPrefs.GetString (tempDirName + "SongName").ToUpper();
				newObj.GetComponent<RKRecordID> ().recordID = tempDirName;
				newObj.GetComponent<RKSongDataKeeper> ().songID = tempDirName;
				newObj.SetActive (true);
				
				
			}
		}
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			
			
			
			readyToExit = true;
			// Only one panel closes per key press; the scene is left only when every entry in
			// panels is missing or inactive.
			for( int m=0;m<panels.Length;m++){
				
				if(panels[m] && panels[m].activeSelf){
					panels[m].SetActive(false);
					readyToExit = false;
					break;
				}
				
			}

			if(readyToExit){
				
				
				// The static RKLoadFade.loadScene needs its scene name, fade panel and loading
				// circle set before load is called.
				RKLoadFade.loadScene.levelName = "Bazaarche";
				RKLoadFade.loadScene.fadePanel = whiteLoad;
				RKLoadFade.loadScene.loadingCircle = loadingCircle;
				RKLoadFade.loadScene.load();
				
				readyToExit = false;
			}

			
			
		}
	}

	public void back(){

		RKLoadFade.loadScene.levelName = "Bazaarche";
		RKLoadFade.loadScene.fadePanel = whiteLoad;
		RKLoadFade.loadScene.loadingCircle = loadingCircle;
		RKLoadFade.loadScene.load();

	}

}
