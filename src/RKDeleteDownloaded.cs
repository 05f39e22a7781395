/*
 * Deletes one downloaded song. openDeletePanel must run first: it stores the clicked row's ID in
 * the shared RKDataTransfer found in Start and wires the panel's confirm button. deleteSong then
 * removes the song's download folder, removes any folder under the save path whose name begins
 * with that ID, and destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class RKDeleteDownloaded : MonoBehaviour {

	RKDataTransfer dataTransfer;
	public GameObject deletePanel;

	// Use this for initialization
	void Start () {
		dataTransfer = GameObject.Find ("Data Transfer").GetComponent<RKDataTransfer> ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void openDeletePanel(){

		deletePanel.SetActive (true);

		// The clicked object's name is the record ID, because RKDownloadManager names each row and
		// its children after the song folder.
		dataTransfer.recordID = EventSystem.current.currentSelectedGameObject.name;

		// Panel Buttons
		deletePanel.transform.GetChild (2).GetComponent<Button> ().onClick.RemoveAllListeners ();
		deletePanel.transform.GetChild (2).GetComponent<Button> ().onClick.AddListener( () => {deleteSong();});

	}

	public void deleteSong(){
		
		string checkPath = RKDictionary.DownloadPath + dataTransfer.recordID;
		Debug.Log (checkPath);
		
		
		
		if (Directory.Exists (checkPath)) {
			DirectoryInfo dir = new DirectoryInfo (checkPath);
			
			// Only the folder's top-level files are deleted, because Directory.Delete without the
			// recursive flag needs the folder empty.
			FileInfo [] info = dir.GetFiles ();
			
			foreach (FileInfo f in info) {
				
				f.Delete();
			}
			
			Directory.Delete (checkPath);
		}
		
		
		
		
		
		
		
		string checkOnePath = RKDictionary.savePath;
		Debug.Log (checkOnePath);
		
		
		if (Directory.Exists(checkOnePath))
		{
			
			DirectoryInfo dir = new DirectoryInfo (checkOnePath);
			
			DirectoryInfo[] dirInfo = dir.GetDirectories();  
			
			
			
			foreach( DirectoryInfo d in dirInfo)
			{
				
				// A folder named "42_clip" splits to "42" and "clip" and matches record ID "42"; a
				// name with no underscore is compared whole.
				string[] split = d.Name.Split('_');
				if(split[0] == dataTransfer.recordID){
					//get all files in each DirectoryInfo    
					FileInfo[] info = d.GetFiles();	
					//delete each file
					foreach( FileInfo f in info)
					{
						
						f.Delete();    
					}
					
					Directory.Delete(d.FullName);
				}
				
			}
			
		}


		deletePanel.SetActive (false);
		// The row this component sits on is removed so the list no longer shows the deleted song.
		Destroy (this.gameObject);

	}

}
