/*
 * Runs when a scene with a shared header and footer starts. It seeds first-run PlayerPrefs (two
 * name keys per song and the starting credits) and grants a one-time credit bonus. It sets up the
 * Soomla store with local assets and an event handler unless the store is already initialized, and
 * it calls DisableBannerAds when no 'Ads Disabled' key is stored. The open methods route UI
 * buttons through the shared RKLoadFade.loadScene: they set the target scene name, optionally the
 * fade panel and loading indicators, and then call load. The other buttons open social links or
 * start Android intents, and record flags in PlayerPrefs that RKTextShow reads.
 */
using UnityEngine;
using Fabric.Answers;

//this scrip just use in the onstart of the app
// it loads game options and other general things like loading effect, loading panel...
// also go to each section in the game (there are some scenes that header and footer should be together and we use this script for those)
public class GeneralFunctions : MonoBehaviour {
	public GameObject loadingCircle;
	public GameObject loadingText;
	public GameObject GrayPanel;
	public GameObject WhitePanel;

	/// <summary>
	/// Static so the store assets and event handler outlive this component; they are created only
	/// when the Soomla store is not yet initialized.
	/// </summary>
	public static LocalStoreEventHandler localEventHandler;
	public static LocalStoreAssets localAssets;

	void OnEnable()
	{

	}

	//Start is called when the scene loaded
	void Start () {
		// Lets the device sleep according to its system setting instead of a fixed timeout.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		// On the Home scene, removes any existing 'Data Transfer' object, whose scene history
		// RKNavigateHandler reads.
		if(GameObject.Find("Data Transfer") && Application.loadedLevelName == "Home")
			Destroy(GameObject.Find("Data Transfer"));
		// The RPInitialized flag makes this block run only once for a given set of PlayerPrefs; it
		// writes the song name keys and gives 2 starting credits.
		if(!PlayerPrefs.HasKey("RPInitialized"))
		{
			PlayerPrefs.SetInt("RPInitialized", 1);
			PlayerPrefs.SetString("rkdelneveshtSongName","risheha");
			PlayerPrefs.SetString("rkfaghatyeraheSongName","faghat ye rahe");
			PlayerPrefs.SetString("rkfardarimisazimSongName","fardaro misazim");
			PlayerPrefs.SetString("rkhashiebaziSongName","khate saf");
			PlayerPrefs.SetString("rknakonibavarSongName","gomshodeh");
			PlayerPrefs.SetString("rktehranmaseratiSongName","bi man naro");
			PlayerPrefs.SetString("rkvitamin30SongName","jadeh");
			
			PlayerPrefs.SetString("rkdelneveshtFree","delnevesht");
			PlayerPrefs.SetString("rkfaghatyeraheFree","faghat ye rahe");
			PlayerPrefs.SetString("rkfardarimisazimFree","fardaro misazim");
			PlayerPrefs.SetString("rkhashiebaziFree","hashie bazi");
			PlayerPrefs.SetString("rknakonibavarFree","nakoni bavar");
			PlayerPrefs.SetString("rktehranmaseratiFree","tehran maserati");
			PlayerPrefs.SetString("rkvitamin30Free","vitamin 30");

			PlayerPrefs.SetInt("Credits",2);
			PlayerPrefs.SetInt("TotalCredits",2);
		}

		// A separate flag grants 7 extra credits once, also to players who already passed the
		// first block; on a fresh install both blocks run, so Credits = 2 + 7 = 9.
		if(!PlayerPrefs.HasKey("RPInitialized2"))
		{
			PlayerPrefs.SetInt("RPInitialized2", 2);
			PlayerPrefs.SetInt("Credits",PlayerPrefs.GetInt("Credits") + 7);
			PlayerPrefs.SetInt("TotalCredits",PlayerPrefs.GetInt("TotalCredits") + 7);
		}

		// Guards against initializing the store a second time when this scene is loaded again.
		if (!Soomla.Store.SoomlaStore.Initialized)
		{
			localAssets = new LocalStoreAssets();
			localEventHandler = new LocalStoreEventHandler();

			Soomla.Store.SoomlaStore.Initialize(localAssets);
			Debug.Log("Store Initialized Successful!");
		}

		AdadPlugin ad = new AdadPlugin();


		if(!PlayerPrefs.HasKey("Ads Disabled"))
		{
			ad.DisableBannerAds();
		}
	}

	//Update is called every frame if the script is enabled
	void Update () {
	
		// Escape is the Android back key; on scenes using this script it quits the app.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	//function to go to each ui section
	public void openSongsList()
	{
		grayLoadHandler("SongsList");
	}
	public void openRecordsList()
	{
		grayLoadHandler("RecordsList");
	}
	public void openStore()
	{
		whiteLoadHandler("Bazaarche");
	}
	public void openCreditsBuy()
	{
		whiteLoadHandler("Buy");
	}
	public void openAbout()
	{
		grayLoadHandler("About");
	}
	/// <summary>
	/// Only the fade panel and loading circle are handed to the loader. Fields left empty in the
	/// inspector keep whatever RKLoadFade.loadScene already held, and levelName must be set before
	/// load is called.
	/// </summary>
	void grayLoadHandler(string level)
	{
		RKLoadFade.loadScene.levelName = level;
		if(GrayPanel)
			RKLoadFade.loadScene.fadePanel = GrayPanel; 
		if(loadingCircle)
			RKLoadFade.loadScene.loadingCircle = loadingCircle; 
		RKLoadFade.loadScene.load();
	}
	/// <summary>
	/// Same as the gray variant, but with the white panel and the loading text as well.
	/// </summary>
	void whiteLoadHandler(string level)
	{
		RKLoadFade.loadScene.levelName = level;
		if(WhitePanel)
			RKLoadFade.loadScene.fadePanel = WhitePanel; 
		
		if(loadingText)
			RKLoadFade.loadScene.loadingText = loadingText;
		if(loadingCircle)
			RKLoadFade.loadScene.loadingCircle = loadingCircle; 
		RKLoadFade.loadScene.load();	
	}

	public void openPelderioTele()
	{
		// The Tele, Insta, Rated and Shared flags are read by RKTextShow to stop showing the
		// matching footer hint.
		PlayerPrefs.SetInt("Tele",1);
		Application.OpenURL("tg://resolve?domain=sample_channel");
	}
	public void openPelderioInsta()
	{
		PlayerPrefs.SetInt("Insta",1);
		Application.OpenURL("instagram://user?username=sample.channel");
	}
	public void rateRapStar()
	{
		// Builds an Android intent through JNI, aimed at the store app's package, so the app's own
		// store page opens; Rated is set once startActivity has been called.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_EDIT"));
		
		intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=com.example.app"));
		
		intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");
		
		AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		
		AndroidJavaObject unityActivityObject = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		unityActivityObject.Call ("startActivity", intentObject);

		PlayerPrefs.SetInt("Rated",1);
	}
	public void share()
	{
		string message = "چیزی که همیشه منتظرش بودی!";
		string link = "با این برنامه می تونی راحت مث رپرای مشهور رپ کنی!\nhttps://cafebazaar.ir/app/com.example.app/?l=fa";
		
		// Builds a plain-text ACTION_SEND intent with a subject and body and starts it from the
		// current Unity activity, so the user picks a sharing app; then it records Shared and logs
		// an invite to Fabric Answers.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), message);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), link);
		
		AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		
		AndroidJavaObject unityActivityObject = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		unityActivityObject.Call ("startActivity", intentObject);
		PlayerPrefs.SetInt("Shared",1);
		Answers.LogInvite("Sharing to Friends", null);
	}
}
