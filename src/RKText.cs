/*
 * Fills this object's Text with the named resource file, converted by PersianMaker, minus its
 * first character.
 */
using UnityEngine;
using PersianSupportForSilverlight;
using UnityEngine.UI;

public class RKText : MonoBehaviour {

	private Text PersianText;

	public string textFileName;

	// Use this for initialization
	void Start () {
		ChangeText();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ChangeText () {
		
		PersianText = this.gameObject.GetComponent<Text> ();
		string beforeChange = Resources.Load<TextAsset>("Text Files/"+textFileName).ToString();
		
		PersianMaker persianMaker = new PersianMaker ();
		string afterChanged = persianMaker.ToPersian (beforeChange);
		
		PersianText.text = afterChanged;
		// Drops the first character of the converted text; an empty result makes Substring throw.
		PersianText.text = PersianText.text.Substring (1);
		
	}
}
