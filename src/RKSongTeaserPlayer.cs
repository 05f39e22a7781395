/*
 * Plays short song previews through one shared AudioSource and swaps a play or stop sprite on the
 * clicked button. loadFreeSong loads audio from Resources. StreamTeaser downloads from the storage
 * address and caches the clip on the row's data keeper. LoadTeaser and LoadTeaserDownloaded read
 * the song's mp3 from the download folder. All of them share playingButton and isPlayingCurrent:
 * clicking the playing button stops it, while clicking another resets the old one and starts the
 * new one. Matching watcher coroutines wait for playback to end and restore the play sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RKSongTeaserPlayer : MonoBehaviour {

	public GameObject playingButton;
	public Sprite playSprite;
	public Sprite stopSprite;
	public AudioSource teaserPlayer;

	/// <summary>
	/// Set when a preview is requested and cleared when it is stopped or finishes; it decides
	/// whether a click starts playback or toggles or switches.
	/// </summary>
	bool isPlayingCurrent;
	/// <summary>
	/// Kept as a field so the switching branch of StreamClip can dispose a request started by an
	/// earlier run.
	/// </summary>
	WWW w;

	// Use this for initialization
	void Start () {
		
	}

	void Update () {
		
	}

	/// <summary>
	/// Waits for the streamed preview to end, then puts the play sprite back on child 1, the image
	/// StreamClip sets to the stop sprite.
	/// </summary>
	IEnumerator reSprite(){
		while (teaserPlayer.isPlaying){
			yield return null;
		}
		playingButton.transform.GetChild (1).GetComponent<Image> ().sprite = playSprite;
		isPlayingCurrent = false;
	}

	public void loadFreeSong(){
		if (!isPlayingCurrent){
			playingButton = EventSystem.current.currentSelectedGameObject;
			string handle = playingButton.name;
			string address = "Free Songs/" + handle;
			teaserPlayer.clip = Resources.Load (address) as AudioClip;
			teaserPlayer.Play();
			// Started by name so the stop branches can end it with StopCoroutine using the same
			// name.
			StartCoroutine ("reSpriteClip");
			playingButton.transform.GetChild (0).GetComponent<Image>().sprite = stopSprite;
			// The red tint marks the button that is playing, and white restores it.
			playingButton.transform.GetChild (0).GetComponent<Image>().color = new Color32(255, 109, 109, 255);
			isPlayingCurrent = true;
			return;
		}else{
			if(playingButton.name == EventSystem.current.currentSelectedGameObject.name){
				StopCoroutine ("reSpriteClip");
				playingButton.transform.GetChild (0).GetComponent<Image>().color = Color.white;
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = playSprite;
				teaserPlayer.Stop();
				isPlayingCurrent = false;
				return;
			}else{
				StopCoroutine ("reSpriteClip");
				playingButton.transform.GetChild (0).GetComponent<Image>().color = Color.white;
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = playSprite;
				isPlayingCurrent = false;
				// With isPlayingCurrent now false, the recursive call takes the first branch and
				// starts the newly clicked button, replacing the old clip.
				loadFreeSong ();
			}
		}
	}

	public void StreamTeaser(){
		StartCoroutine ("StreamClip");
	}

	IEnumerator StreamClip(){

		if (!isPlayingCurrent){
			// Restores the previous button's image and hides its child 0, which is shown as a
			// loading indicator while a download runs.
			if (playingButton != null){
				playingButton.transform.GetChild (1).GetComponent<CanvasRenderer>().SetAlpha (1f);
				playingButton.transform.GetChild (0).gameObject.SetActive (false);
			}
			playingButton = EventSystem.current.currentSelectedGameObject;
			string clipAddress = RKDictionary.storageAddress + playingButton.transform.parent.GetComponent<RKSongDataKeeper>().clipAddress;
			// Each row downloads its clip only once, and later plays reuse the clip kept on the
			// data keeper.
			if (playingButton.transform.parent.GetComponent<RKSongDataKeeper>().clip == null){
				w = new WWW(clipAddress);
				Debug.Log (clipAddress);
				isPlayingCurrent = true;
				playingButton.transform.GetChild (0).gameObject.SetActive (true);
				while (!w.isDone){
					playingButton.transform.GetChild (1).GetComponent<CanvasRenderer>().SetAlpha (0f);
					yield return null; 
				}

				// On a failed download the button returns to idle and nothing is cached, so the
				// next click tries again.
				if (w.error != null){
					playingButton.transform.GetChild (1).GetComponent<CanvasRenderer>().SetAlpha (1f);
					playingButton.transform.GetChild (0).gameObject.SetActive (false);
					isPlayingCurrent = false;
					w.Dispose();
					yield break;
				}

				playingButton.transform.parent.GetComponent<RKSongDataKeeper>().clip = w.GetAudioClip (false, true);
			}
			// Logs a custom analytics event with the row's song details on every play, cached or
			// not.
			Fabric.Answers.Answers.LogCustom( "Most Listened Song", 
				new Dictionary<string,object> {
					{ "Song Name", playingButton.transform.parent.GetComponent<RKSongDataKeeper>().songName },
					{ "Song ID", playingButton.transform.parent.GetComponent<RKSongDataKeeper>().songID },
					{ "Song Producer", playingButton.transform.parent.GetComponent<RKSongDataKeeper>().producer },
					{ "Song Address", playingButton.transform.parent.GetComponent<RKSongDataKeeper>().relativeAddress },
					{ "Song Category", playingButton.transform.parent.GetComponent<RKSongDataKeeper>().category }
				});
			playingButton.transform.GetChild (1).GetComponent<CanvasRenderer>().SetAlpha (1f);
			playingButton.transform.GetChild (0).gameObject.SetActive (false);
			isPlayingCurrent = true;
			playingButton.transform.GetChild (1).GetComponent<Image>().sprite = stopSprite;
			teaserPlayer.clip = playingButton.transform.parent.GetComponent<RKSongDataKeeper>().clip;
			teaserPlayer.Play();
			StartCoroutine ("reSprite");
			w.Dispose();
			yield break;
		}else{
			// Rows are compared by parent name, so two rows with the same name count as the same
			// row.
			if (playingButton.transform.parent.name == EventSystem.current.currentSelectedGameObject.transform.parent.name){
				// While the clip is still downloading isPlaying is false, so a click on the same
				// row does nothing.
				if (teaserPlayer.isPlaying){
					StopCoroutine ("reSprite");
					playingButton.transform.GetChild (1).GetComponent<Image> ().sprite = playSprite;
					playingButton.transform.GetChild (0).gameObject.SetActive (false);
					teaserPlayer.Stop();
					isPlayingCurrent = false;
				}
			}else{
				StopCoroutine ("reSprite");
				// The other row's download, if one is still running, is stopped and released.
				StopCoroutine ("StreamClip");
				w.Dispose();
				teaserPlayer.Stop();
				playingButton.transform.GetChild (1).GetComponent<CanvasRenderer>().SetAlpha (1f);
				playingButton.transform.GetChild (0).gameObject.SetActive (false);
				playingButton.transform.GetChild (1).GetComponent<Image> ().sprite = playSprite;
				isPlayingCurrent = false;
				// The new StreamClip sees isPlayingCurrent false and starts the newly clicked row.
				StreamTeaser();
			}
		}
	}

	public void LoadTeaser(){
		StartCoroutine (LoadClip());
	}

	IEnumerator LoadClip(){
		if (!isPlayingCurrent){
			playingButton = EventSystem.current.currentSelectedGameObject;
			string songID = playingButton.transform.parent.GetComponent<RKSongDataKeeper>().songID;
			// Example: song ID abc reads abc/abc.mp3 under the download path.
			string clipAddress = "file:///" + RKDictionary.DownloadPath + songID + "/" + songID + ".mp3";
			isPlayingCurrent = true;
			{
				// This local w hides the field, so StreamClip's dispose never reaches this
				// request.
				WWW w = new WWW(clipAddress);
				Debug.Log (clipAddress);
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = stopSprite;
				playingButton.transform.GetChild (0).GetComponent<Image>().color = new Color32(255, 109, 109, 255);
				while (!w.isDone){
					yield return null; 
				}
				teaserPlayer.clip = w.GetAudioClip (false, true);
			}
			teaserPlayer.Play();
			StartCoroutine ("reSpriteClip");
			yield break;
		}else{
			if (playingButton.transform.parent.name == EventSystem.current.currentSelectedGameObject.transform.parent.name){
				StopCoroutine ("reSpriteClip");
				playingButton.transform.GetChild (0).GetComponent<Image>().color = Color.white;
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = playSprite;
				teaserPlayer.Stop();
				isPlayingCurrent = false;
			}else{
				StopCoroutine ("reSpriteClip");
				playingButton.transform.GetChild (0).GetComponent<Image>().color = Color.white;
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = playSprite;
				isPlayingCurrent = false;
				LoadTeaser();
			}
		}
	}

	/// <summary>
	/// Shared by loadFreeSong and LoadClip, it resets child 0 to the play sprite when playback ends
	/// but leaves its tint unchanged.
	/// </summary>
	IEnumerator reSpriteClip(){
		while (teaserPlayer.isPlaying){
			yield return null;
		}
		playingButton.transform.GetChild (0).GetComponent<Image> ().sprite = playSprite;
		isPlayingCurrent = false;
	}

	public void LoadTeaserDownloaded(){
		StartCoroutine (LoadClipDownloaded());
	}
	
	/// <summary>
	/// Works like LoadClip, but the idle tint is blue (43, 176, 255) instead of white and the
	/// watcher is its own coroutine.
	/// </summary>
	IEnumerator LoadClipDownloaded(){
		if (!isPlayingCurrent){
			playingButton = EventSystem.current.currentSelectedGameObject;
			string songID = playingButton.transform.parent.GetComponent<RKSongDataKeeper>().songID;
			string clipAddress = "file:///" + RKDictionary.DownloadPath + songID + "/" + songID + ".mp3";
			isPlayingCurrent = true;
			{
				WWW w = new WWW(clipAddress);
				Debug.Log (clipAddress);
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = stopSprite;
				playingButton.transform.GetChild (0).GetComponent<Image>().color = new Color32(255, 109, 109, 255);
				while (!w.isDone){
					yield return null; 
				}
				teaserPlayer.clip = w.GetAudioClip (false, true);
			}
			teaserPlayer.Play();
			StartCoroutine ("reSpriteClipDownloaded");
			yield break;
		}else{
			if (playingButton.transform.parent.name == EventSystem.current.currentSelectedGameObject.transform.parent.name){
				StopCoroutine ("reSpriteClipDownloaded");
				playingButton.transform.GetChild (0).GetComponent<Image>().color = new Color32(43, 176, 255, 255);
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = playSprite;
				teaserPlayer.Stop();
				isPlayingCurrent = false;
			}else{
				StopCoroutine ("reSpriteClipDownloaded");
				playingButton.transform.GetChild (0).GetComponent<Image>().color = new Color32(43, 176, 255, 255);
				playingButton.transform.GetChild (0).GetComponent<Image>().sprite = playSprite;
				isPlayingCurrent = false;
				LoadTeaserDownloaded();
			}
		}
	}

	IEnumerator reSpriteClipDownloaded(){
		while (teaserPlayer.isPlaying){
			yield return null;
		}
		playingButton.transform.GetChild (0).GetComponent<Image>().sprite = playSprite;
		isPlayingCurrent = false;
	}
}
