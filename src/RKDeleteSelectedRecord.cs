/*
 * Asks for confirmation before deleting a saved record, then removes the record's folder under the
 * save path and destroys this object. The record ID passes from openDeletePanel to deleteSong
 * through the shared data-transfer component.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RKDeleteSelectedRecord : MonoBehaviour {

	private RKDataTransfer dataTransfer;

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
		dataTransfer.recordID = EventSystem.current.currentSelectedGameObject.name;
		// Clearing first stops repeated openings from stacking listeners, so one click calls
		// deleteSong once.
		deletePanel.transform.GetChild (2).GetComponent<Button> ().onClick.RemoveAllListeners ();
		deletePanel.transform.GetChild (2).GetComponent<Button> ().onClick.AddListener (delegate {
			deleteSong();
		});
	}

	public void deleteSong(){
		string path = RKDictionary.savePath + dataTransfer.recordID;
		Debug.Log (path);
		if (Directory.Exists(path)){
			DirectoryInfo directory = new DirectoryInfo(path);
			FileInfo[] files = directory.GetFiles();
			foreach (FileInfo info in files){
				info.Delete();
			}
			Directory.Delete(path);
		}
		deletePanel.SetActive (false);

		Destroy (this.gameObject);
	}
}
