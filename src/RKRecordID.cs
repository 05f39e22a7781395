using UnityEngine;

/// <summary>
/// Holds a list row's record folder name, read by its child buttons through their parent.
/// </summary>
public class RKRecordID : MonoBehaviour {

	public string recordID;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
