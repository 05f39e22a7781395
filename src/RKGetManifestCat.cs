/*
 * Builds a category grid one item at a time in a coroutine. For each non-empty manifest line it
 * clones the template and downloads "<storage><field 1>thumbnail" as the item's image. It then
 * hands field 1 to RKCallDirectory and labels the item with field 0 passed through
 * PersianMaker.ToPersian. Items appear in manifest order as each thumbnail arrives.
 */
using UnityEngine;
using System.Collections;
using System;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKGetManifestCat : MonoBehaviour {


	RKDataTransfer dataTransfer;

	public GameObject loadingCirlce;
	public GameObject whiteLoad;
	public GameObject content;
	public GameObject noConnection;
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

		StartCoroutine (dataLoad());


	}

	IEnumerator dataLoad(){
		
		string manifest = dataTransfer.manifest [dataTransfer.manifest.Count - 1];
		Texture front = dataTransfer.front [dataTransfer.front.Count - 1];
		
		
		banner.texture = front;
		banner2.texture = front;
		
		string[] songItms = manifest.Split ('\n');
		
		
		
		
		foreach (string item in songItms) {
			
			
			if (item != string.Empty) {
				
				string[] details = item.Split ('|');
				
				GameObject newGridItem = Instantiate (gridItemObj);
				newGridItem.transform.SetParent (gridItemObj.transform.parent);
				newGridItem.transform.localScale = gridItemObj.transform.localScale;
				

				string urlThumbnail = RKDictionary.storageAddress + details [1] + "thumbnail";
				
				WWW w = new WWW (urlThumbnail);
				
				Debug.Log(urlThumbnail);
				
				// Waiting frame by frame keeps the UI running, and the next thumbnail is only
				// requested after this one ends, so loading is sequential.
				while (!w.isDone) {
					yield return null;
				}
				// A failed thumbnail hides the content, shows the no-connection panel and stops;
				// items already shown stay, and this clone stays inactive.
				if(w.error != null){
					content.SetActive(false);
					noConnection.SetActive(true);
					yield break;
				}
				
				Texture2D texture = new Texture2D (2, 2);
				w.LoadImageIntoTexture (texture);
				// The request is disposed once its pixels are copied into the texture.
				w.Dispose ();
				
				newGridItem.GetComponent<RawImage> ().texture = texture;
				
				
				RKCallDirectory callDirectory = newGridItem.GetComponent<RKCallDirectory> ();
				callDirectory.DirectoryName = details [1];

				string RKtag = details[0];
				
				PersianMaker persian = new PersianMaker();
				
				RKtag = persian.ToPersian(RKtag);
				
				// As in the song list, the first character of the converted text is dropped before
				// display.
				RKtag = RKtag.Substring(1);
				
				newGridItem.transform.GetChild (0).GetComponent<Text> ().text = RKtag;

				newGridItem.SetActive (true);
				
			}
		}
	}
}
