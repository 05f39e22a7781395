/*
 * Data holder attached to each song item built from a server list, so a later screen can read the
 * item's ID, name, producer, size, addresses, category, rank and loaded clip from this object
 * instead of downloading them again.
 */
using UnityEngine;


//this script use when we get a list of item from server, and then we should put the 'item data' inside item because 
//if we want after load our list of item and then to load each item alone we would have the item data again 
//this script is fit with somgs
public class RKSongDataKeeper : MonoBehaviour {
	//it's actually song name not item name, so it's songname
	public string songID;
	public string songName;
	public string producer;
	public string size;
	//song image address
	public string songAddress;

	public string clipAddress;
	public string relativeAddress;
	public string category;
	public int rank;
	public AudioClip clip;

	//Start is called when the scene loaded
	void Start () {
	
	}
	
	//Update is called every frame if the script is enabled
	void Update () {
	
	}
	
}
