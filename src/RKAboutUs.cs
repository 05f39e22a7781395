/*
 * Button handlers for the About screen; each hands a fixed Telegram or Instagram deep link to
 * Application.OpenURL, which passes the URI to whichever installed app handles it.
 */
using UnityEngine;


public class RKAboutUs : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void openPelderioTele()
	{
		Application.OpenURL("tg://resolve?domain=studio_channel");
	}
	public void openPelderioInsta()
	{
		
		Application.OpenURL("instagram://user?username=studio.page");
		
	}
	public void openPelderioSupport()
	{
		Application.OpenURL("tg://resolve?domain=studio_support");
	}
	public void openRapStarTerms()
	{
		Application.OpenURL("tg://resolve?domain=app_terms");
	}
	public void openPeldeRioAds()
	{
		Application.OpenURL("tg://resolve?domain=studio_ads");
	}
}
