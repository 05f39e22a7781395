/*
 * Fetches lyrics for the current song from the storage server and shows them, with the title and
 * composer, in the lyrics panel. tryLoad starts a coroutine that requests the song's lyrics and a
 * default entry at the same time and keeps a waiting panel up until both finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PersianSupportForSilverlight;

public class RKLyrics : MonoBehaviour
{
	RKDataTransfer dataTransfer;
    public GameObject waiting;
	public GameObject serverError;
    public GameObject suggest;
    public GameObject lyrics;

    Text lyricsText;

    public Text title;
    public Text composer;

    // Use this for initialization
    void Start()
    {
		dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void tryLoad(){
        
        StartCoroutine(downloadlyric());
    }

    IEnumerator downloadlyric(){
        WWW w = new WWW(RKDictionary.storageAddress + "lyrics/" + dataTransfer.songID);

		WWW w2 = new WWW(RKDictionary.storageAddress + "lyrics/default");

        Debug.Log(RKDictionary.storageAddress + "lyrics/" + dataTransfer.songID);
		// The default request is used only to choose between the suggestion panel and the
		// server-error panel when the song's own request fails; if the song request succeeds, the
		// lyrics are shown whatever the default returned.
		while (!w.isDone || !w2.isDone)
        {
            waiting.SetActive(true);
			yield return null;
        }

		if(w.error != null && w2.error == null){
			waiting.SetActive(false);
			suggest.SetActive(true);
			yield break;
		}

		if(w.error != null && w2.error != null){
			waiting.SetActive(false);
			serverError.SetActive(true);
			yield break;
		}


		// The first three bytes are skipped before decoding, which is the size of a UTF-8
		// byte-order mark.
		string lyric = System.Text.Encoding.UTF8.GetString(w.bytes, 3, w.bytes.Length - 3);

        PersianMaker pm = new PersianMaker();

        // The text is shaped through PersianMaker and has its first character trimmed, the same
        // treatment the export status texts get.
        lyric = pm.ToPersian(lyric);
        lyric = lyric.Substring(1);

        lyricsText = lyrics.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        lyricsText.text = lyric;

        lyrics.transform.GetChild(0).GetComponent<Text>().text = title.text;
        lyrics.transform.GetChild(1).GetComponent<Text>().text = composer.text;

        waiting.SetActive(false);
        lyrics.SetActive(true);

    }

    /// <summary>
    /// Passes a Telegram link to the operating system through Application.OpenURL.
    /// </summary>
    public void OpenTele(){
        Application.OpenURL("tg://resolve?domain=examplechannel");
    }
}
