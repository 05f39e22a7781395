/*
 * Points the "best" and "all albums" objects at directories built from the newest manifest and
 * puts its texture on four banners. Every non-empty line overwrites the same two RKCallDirectory
 * targets, so the last line wins.
 */
using UnityEngine;
using System;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKGetManifestBestAll : MonoBehaviour {


	RKDataTransfer dataTransfer;

	public GameObject loadingCirlce;
	public GameObject whiteLoad;
	public GameObject bestObj;
	public GameObject allObj;
	public RawImage banner;
	public RawImage banner2;
	public RawImage bestban;
	public RawImage allban;

	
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
		bestban.texture = front;
		allban.texture = front;


		string[] bestAll = manifest.Split ('\n');
		
		
		foreach (string item in bestAll) {
			
			if (item != string.Empty) {
				
				string[] details = item.Split ('|');
				
				RKCallDirectory callDirectoryOne = bestObj.GetComponent<RKCallDirectory> ();
				// A second field "abc" gives "abcbest" here and "abcalbums" below; no separator is
				// inserted.
				callDirectoryOne.DirectoryName = details [1]+"best";
				
				
				RKCallDirectory callDirectoryTwo = allObj.GetComponent<RKCallDirectory> ();
				callDirectoryTwo.DirectoryName = details [1]+"albums";


				
			}
		}
	}
}
