/*
 * Redeems a gift code. applyCode starts a coroutine that downloads a pipe-separated manifest,
 * compares its code with the text the user entered, and credits the stated amount only once per
 * code by storing a '<code>used' flag in PlayerPrefs. On success it fills the success panel and
 * keeps the first sponsor link that is not '0' in url and isApp, which OpenURL uses later. On
 * every outcome except a wrong code this object deactivates itself, so a wrong code can be
 * retried.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using PersianSupportForSilverlight;
using Fabric.Answers;

public class RKGiftCard : MonoBehaviour {
	public GameObject waitingPanel,success,notCorrect,usedBefore,connectionError;

	/// <summary>
	/// True when url holds a store app ID instead of a full URI; within this class it is only ever
	/// set to true, in downloadGiftManifest.
	/// </summary>
	bool isApp;
	//Start is called when the scene loaded
	void Start () {
	
	}
	
	//Update is called every frame if the script is enabled
	void Update () {
	

	}
	//this function is called when the user presses the take gift that occurs when the enterd code by user is correct
	public void applyCode()
	{
		StartCoroutine(downloadGiftManifest());
	}

	/// <summary>
	/// Sponsor link chosen by downloadGiftManifest; it stays null until a successful redemption
	/// finds a link that is not '0'.
	/// </summary>
	string url;
	public InputField enteredCode;
	public void OpenURL()
	{
		//Fabric log
		var eventName = "Clicks On Gift Card Link";
		var parameters = new Dictionary<string, object>();
		parameters.Add("Sponsor Url", url);
		Answers.LogCustom(eventName, parameters);

		// A store ID is opened through an explicit ACTION_VIEW intent on the store app's package;
		// any other url goes to Application.OpenURL.
		if(!isApp)
		{
			Application.OpenURL(url);
		}
		else
		{
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_VIEW"));
			
			intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=" + url));
			
			intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");
			
			AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			
			AndroidJavaObject unityActivityObject = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
			
			unityActivityObject.Call ("startActivity", intentObject);
		}
	}
	public void OpenInsta()
	{
		Application.OpenURL("instagram://user?username=sample.channel");
	}
	public void OpenTele()
	{
		Application.OpenURL("tg://resolve?domain=sample_channel");
	}
	

	IEnumerator downloadGiftManifest()
	{
		WWW w = new WWW(RKDictionary.storageAddress + "gift/manifest");
		// Keeps the waiting panel on while the request is polled once per frame.
		while(!w.isDone)
		{
			waitingPanel.SetActive(true);
			yield return null;
		} 
		//if there are problem with data, show connection problem
		if(w.error != null)
		{
			waitingPanel.SetActive(false);
			connectionError.SetActive(true);
			gameObject.SetActive(false);
			yield break;
		}
		//process the text get from the database and place them in their place

		string man = System.Text.Encoding.UTF8.GetString(w.bytes,3, w.bytes.Length - 3);
		Debug.Log(man);
		string[] items = man.Split('|');
		string giftCode = items[0];
		int amount = System.Int32.Parse(items[1]);
		string webLink = items[2];
		string telegramID = items[3];
		string instagramID = items[4];
		string bazaarID = items[5];
		string message = items[6];
		string message2 = items[8];
		

		//if entered code is not correct or has been used before
		if(giftCode != enteredCode.text)
		{
			notCorrect.SetActive(true);
			waitingPanel.SetActive(false);
		}
		else if(PlayerPrefs.HasKey(giftCode + "used"))
		{
			usedBefore.SetActive(true);
			waitingPanel.SetActive(false);
			gameObject.SetActive(false);
		}
		else
		{
			// Marks the code before crediting. Example: amount 5 with Credits at 9 gives 14, and
			// TotalCredits also rises by 5.
			PlayerPrefs.SetInt(giftCode + "used", 1);
			PlayerPrefs.SetInt("Credits", PlayerPrefs.GetInt("Credits") + amount);
			PlayerPrefs.SetInt("TotalCredits",PlayerPrefs.GetInt("TotalCredits") + amount);
			// Each message goes through PersianMaker.ToPersian, and the first character of the
			// result is dropped.
			PersianMaker persian = new PersianMaker();
			message = persian.ToPersian(message);
			message = message.Substring(1);


			// The success panel's children are used by index: 0 main message, 1 sponsor message, 2
			// credit amount, so its hierarchy must keep this order.
			success.transform.GetChild(0).GetComponent<Text>().text =  message;
			success.transform.GetChild(2).GetComponent<Text>().text = "+" + amount.ToString();
			// Priority order is Telegram, Instagram, web, then store ID, with '0' meaning absent;
			// if all four are '0', url and the sponsor text stay as they were.
			if(telegramID != "0")
			{
				string sponsorMessage = persian.ToPersian(message2);
				sponsorMessage = sponsorMessage.Substring(1);
				success.transform.GetChild(1).GetComponent<Text>().text = sponsorMessage;
				url = "tg://resolve?domain=" + telegramID;
			}
			else if(instagramID != "0")
			{
				string sponsorMessage = persian.ToPersian(message2);
				sponsorMessage = sponsorMessage.Substring(1);
				success.transform.GetChild(1).GetComponent<Text>().text =  sponsorMessage;
				url = "instagram://user?username=" + instagramID;
			}
			else if(webLink != "0")
			{
				string sponsorMessage = persian.ToPersian(message2);
				sponsorMessage = sponsorMessage.Substring(1);
				success.transform.GetChild(1).GetComponent<Text>().text = sponsorMessage;
				url = webLink;
			}
			else if(bazaarID != "0")
			{
				string sponsorMessage = persian.ToPersian(message2);
				sponsorMessage = sponsorMessage.Substring(1);
				success.transform.GetChild(1).GetComponent<Text>().text = sponsorMessage;
				url = bazaarID;
				isApp = true;
			}

			//Fabric log
			var eventName = "Successfully Used Gift Card";
			var parameters = new Dictionary<string, object>();
			parameters.Add("Gift Card Code", giftCode);
			Answers.LogCustom(eventName, parameters);

			waitingPanel.SetActive(false);
			success.SetActive(true);
			gameObject.SetActive(false);
		}
	}
}
