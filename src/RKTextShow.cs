/*
 * Shows one footer hint per scene start. The TextShow counter cycles 0 to 3 to pick rate, share,
 * Telegram or Instagram. It shows that hint's text and pulses its icon only while the matching
 * flag set by GeneralFunctions is still 0, and it advances the counter either way.
 */
using UnityEngine;
using System.Collections;

//this script shows text in the corner of the footer in icon of those four section
//reasons are obvious to show to user why each section is important
// also each time the text shows with different scale
public class RKTextShow : MonoBehaviour {
	public GameObject telegram;
	public GameObject instagram;
	public GameObject share;
	public GameObject rate;

	public GameObject telegramText;
	public GameObject instagramText;
	public GameObject shareText;
	public GameObject rateText;
	// Use this for initialization
	void Start () {
		StartCoroutine(check());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator check()
	{
		// A missing key reads as 0, so the first launch picks the rate hint; after 3 the counter
		// wraps back to 0.
		if(PlayerPrefs.GetInt("TextShow") == 0)
		{
			if(PlayerPrefs.GetInt("Rated") == 0)
			{
				rateText.SetActive(true);
				StartCoroutine(growBig(rate));
			}
			PlayerPrefs.SetInt("TextShow",1);
		}
		else if(PlayerPrefs.GetInt("TextShow") == 1)
		{
			if(PlayerPrefs.GetInt("Shared") == 0)
			{
				shareText.SetActive(true);
				StartCoroutine(growBig(share));
			}
			PlayerPrefs.SetInt("TextShow",2);
		}	
		else if(PlayerPrefs.GetInt("TextShow") == 2)
		{
			if(PlayerPrefs.GetInt("Tele") == 0)
			{
				telegramText.SetActive(true);
				StartCoroutine(growBig(telegram));
			}
			PlayerPrefs.SetInt("TextShow",3);
		}
		else if(PlayerPrefs.GetInt("TextShow") == 3)
		{
			if(PlayerPrefs.GetInt("Insta") == 0)
			{
				instagramText.SetActive(true);
				StartCoroutine(growBig(instagram));
			}
			PlayerPrefs.SetInt("TextShow",0);
		}
		yield break;
	}
	/// <summary>
	/// Two pulses, each 30 steps of +0.01 and then 30 steps of -0.01 on x and y, at least 0.01 s
	/// apart; a scale of 1.0 goes to 1.3 and back.
	/// </summary>
	IEnumerator growBig(GameObject obj)
	{
		for( int j = 0 ; j < 2 ; j++)
		{
			for( int i = 0 ; i < 30 ; i++)
			{
				Vector3 temp = obj.transform.localScale;
				temp.x = temp.x + 0.01f;
				temp.y = temp.y + 0.01f;
				obj.transform.localScale = temp;
				yield return new WaitForSeconds(0.01f);
			}
			for( int i = 0 ; i < 30 ; i++)
			{
				Vector3 temp = obj.transform.localScale;
				temp.x = temp.x - 0.01f;
				temp.y = temp.y - 0.01f;
				obj.transform.localScale = temp;
				yield return new WaitForSeconds(0.01f);
			}
		}
	}
}
