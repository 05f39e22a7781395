/*
 * Persistent singleton that runs the timed VIP packs. A start method sets the pack flags, and
 * StartPack counts seconds up to the pack length, saving the count and the wall-clock time every
 * second. On pause the coroutine is stopped. On resume, the seconds since the last save are added
 * to the stored count and counting restarts, or a warning is shown if the clock moved backwards.
 * When the count passes the end value, all pack keys are cleared.
 */
using UnityEngine;
using System.Collections;
//this class is responsible for running vip user timer
//singleton class
public class RKTimeLimiter : MonoBehaviour {

	public static RKTimeLimiter instance;
	public GameObject timeChangedWarning;
	/// <summary>
	/// Handle of the running StartPack, stopped when the app pauses.
	/// </summary>
	Coroutine temp;//used to stop coroutine

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus == true)//internet or other programchanged current one
		{
			if(temp != null)
				StopCoroutine(temp);
		}
		else if(PlayerPrefs.GetInt("TimeLimitPackEnabled") == 1)//user went back to game again
		{
			// lastTime is written with DateTime.ToString and read back with DateTime.Parse, both
			// in the current culture. Example: a saved startValue of 100 and 50 seconds away
			// resumes counting at 150.
			var lastTime = System.DateTime.Parse(PlayerPrefs.GetString("lastTime"));
			var currentTime = System.DateTime.Now;
			System.TimeSpan diff = currentTime - lastTime;
			if(diff.TotalSeconds < 0)//user has changed time after playing
			{
				timeChangedWarning.SetActive(true);
			}
			else//start timer from where it was stopped
				temp = StartCoroutine(StartPack(PlayerPrefs.GetInt("startValue") + (int)diff.TotalSeconds));
		}	
	}
	
	void Awake()
	{
		singleton();
	}
	void singleton()
	{
		// A later copy destroys itself, so the first instance keeps its running coroutine.
		if(instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	public void QuitAndTry()
	{
		Application.Quit();
	}
	public void start15Min() //when user buys the item in store with 15 min Vipmode start the requiered variable
	{
		PlayerPrefs.SetInt("TimeLimitPackEnabled",1);
		PlayerPrefs.SetInt("15MinPackStarted",1);
		temp = StartCoroutine(StartPack(0));
	}
	public void start30Min()
	{
		PlayerPrefs.SetInt("TimeLimitPackEnabled",1);
		PlayerPrefs.SetInt("30MinPackStarted",1);
		temp = StartCoroutine(StartPack(0));
	}
	public void start1Hour()
	{
		PlayerPrefs.SetInt("TimeLimitPackEnabled",1);
		PlayerPrefs.SetInt("1HourPackStarted",1);
		temp = StartCoroutine(StartPack(0));
	}
	/// <summary>
	/// The first pack flag found at 1 sets the length: 900, 1800 or 3600 seconds. Because the loop
	/// runs while startValue &lt;= EndValue, a 15-minute pack started at 0 ticks 901 times; with no
	/// flag set, EndValue stays 0 and one tick runs.
	/// </summary>
	IEnumerator StartPack(float startValue)
	{
		float EndValue = 0;
		PlayerPrefs.SetInt("VIP_USER",1);//user is vip now
		//if first variable (15 min is on) setendvalue to 900 and so on
		if(PlayerPrefs.GetInt("15MinPackStarted") == 1)
		{
			EndValue = 900;
		}
		else if(PlayerPrefs.GetInt("30MinPackStarted") == 1)
		{
			EndValue = 1800;
		}
		else if(PlayerPrefs.GetInt("1HourPackStarted") == 1)
		{
			EndValue = 3600;
		}
		PlayerPrefs.SetInt("EndValue",(int)EndValue);
		while(startValue <= EndValue)//do it until you reach the endvalue which means timer should be finsihed
		{
			PlayerPrefs.SetInt("startValue",(int)startValue);
			PlayerPrefs.SetString("lastTime",System.DateTime.Now.ToString());
			startValue++;
			Debug.Log(startValue);
			Debug.Log(System.DateTime.Now.ToString());
			yield return new WaitForSeconds(1);
		}
		//shut down everything after the timer is done, timer is finished
		if(PlayerPrefs.GetInt("15MinPackStarted") == 1)
		{
			PlayerPrefs.SetInt("15MinPackStarted",0);
		}
		else if(PlayerPrefs.GetInt("30MinPackStarted") == 1)
		{
			PlayerPrefs.SetInt("30MinPackStarted",0);
		}
		else if(PlayerPrefs.GetInt("1HourPackStarted") == 1)
		{
			PlayerPrefs.SetInt("1HourPackStarted",0);
		}
		PlayerPrefs.SetInt("TimeLimitPackEnabled",0);
		PlayerPrefs.SetInt("VIP_USER",0);
		PlayerPrefs.SetInt("startValue",0);
		PlayerPrefs.SetInt("EndValue",0);
	}
}
