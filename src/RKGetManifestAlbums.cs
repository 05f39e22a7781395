/*
 * Builds an album grid from the newest manifest. Each line carries a name, an "r-g-b-a" tint and a
 * directory name for RKCallDirectory. Items are numbered from the line count down to 1, and the
 * loading circle and white overlay start fading once the last item is made.
 */
using UnityEngine;
using System;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKGetManifestAlbums : MonoBehaviour {


	RKDataTransfer dataTransfer;

	public GameObject loadingCirlce;
	public GameObject whiteLoad;
	public GameObject gridItemObj;
	public RawImage banner;
	public RawImage banner2;

	
	// Use this for initialization
	void Start () {
		
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
		getManifest();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void getManifest(){

		string manifest = dataTransfer.manifest [dataTransfer.manifest.Count - 1];
		Texture front = dataTransfer.front [dataTransfer.front.Count - 1];

		banner.texture = front;
		banner2.texture = front;
		
		string[] songItms = manifest.Split (new[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
		
		// With three lines req starts at 4, and the items show 3, 2 and 1; the one showing 1 is
		// last and starts the fades.
		int req = songItms.Length+1;
		
		
		
		foreach (string item in songItms) {
			
			
			if (item != string.Empty) {
				
				
				
				string[] details = item.Split ('|');
				GameObject newGridItem = Instantiate (gridItemObj);
				newGridItem.transform.SetParent (gridItemObj.transform.parent);
				newGridItem.transform.localScale = gridItemObj.transform.localScale;
				
				
				
				string[] rgba = details[1].Split ('-');
				// "255-128-0-255" gives Color32(255,128,0,255); values above 255 wrap through the
				// byte cast, and a non-number makes int.Parse throw.
				newGridItem.GetComponent<RawImage> ().color = new Color32 ((byte)int.Parse(rgba[0]),(byte)int.Parse(rgba[1]),(byte)int.Parse(rgba[2]),(byte)int.Parse(rgba[3]));
				
				RKCallDirectory callDirectory = newGridItem.GetComponent<RKCallDirectory> ();
				callDirectory.DirectoryName = details [2];
				req--;
				newGridItem.transform.GetChild (1).GetComponent<Text> ().text = req.ToString ();
				
				newGridItem.transform.GetChild (3).GetComponent<Text> ().text = details [0].ToUpper();
				
				// Every item's first child shows the same texture as the banners.
				newGridItem.transform.GetChild (0).GetComponent<RawImage> ().texture = front;
				
				if(req == 1){
					loadingCirlce.GetComponent<RKFadeOut>().enabled = true;
					whiteLoad.GetComponent<RKFadeOut>().enabled = true;
				}
			
				newGridItem.SetActive (true);
				
			}
		}
	}
}
