using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent holder for ids and lists passed between scenes.
/// </summary>
public class RKDataTransfer : MonoBehaviour {

	public static RKDataTransfer instance;

	public string songID;
	public string recordID;
	public string DirectoryCall;
	public List<string> manifest;
	public List<Texture> front ;
	public List<string> LastSceneName;
	public bool initConnection;

	// Use this for initialization
	void Awake () {
		singleton();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void singleton(){
		// A copy that arrives with a later scene destroys itself, keeping the first instance and
		// its data; it is hidden at once, so that lookups by name in the same frame find the first.
		if (instance != null) {
			gameObject.SetActive(false);
			Destroy(gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

}
