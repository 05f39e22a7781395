/*
 * Restores a saved recording session when its scene starts. It looks up the shared players and the
 * record ID, then starts one coroutine for each voice slot whose .wav exists in the record's
 * folder, loading that file into the slot's player. It then applies any stored music and voice
 * volumes, sync delays and per-voice effect choices from player prefs keyed by the record ID.
 * Settings without a stored key keep the values already on the objects.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.Audio;

public class RKLoadEvent : MonoBehaviour {
	RKDataTransfer dataTransfer;
	string savedPath;
	AudioSource musicPlayer;
	AudioSource recordingPlayer;
	AudioSource recordingPlayer2;
	public AudioClip clip1;
	public AudioClip clip2;
	public AudioMixerGroup[] mixerGroups;
	

	// Use this for initialization
	void Start () {
		recordingPlayer = GameObject.Find ("Recording Player").GetComponent<AudioSource>();
		recordingPlayer2 = GameObject.Find ("Recording Player2").GetComponent<AudioSource>();
		dataTransfer = GameObject.Find ("Data Transfer").GetComponent<RKDataTransfer>();
		savedPath = RKDictionary.savePath + dataTransfer.recordID + "/";
		musicPlayer = GameObject.Find ("Music Player").GetComponent<AudioSource> ();
		// Without the record's folder, neither clip is loaded and both players keep whatever clip
		// they already had.
		if (Directory.Exists (savedPath)) {
			string voice1Path = savedPath + dataTransfer.recordID + "Voice1Record";
			if(File.Exists(voice1Path + ".wav")){
				StartCoroutine(loadClip1());
			}
			string voice2Path = savedPath + dataTransfer.recordID + "Voice2Record";
			if(File.Exists(voice2Path + ".wav")){
				StartCoroutine(loadClip2());
			}
		}

		if(PlayerPrefs.HasKey(dataTransfer.recordID + "MusicVol")){
			musicPlayer.volume =PlayerPrefs.GetFloat(dataTransfer.recordID + "MusicVol");
		}
		if(PlayerPrefs.HasKey(dataTransfer.recordID + "Voice2Vol")){
			recordingPlayer2.volume = PlayerPrefs.GetFloat(dataTransfer.recordID + "Voice2Vol");
		}
		if(PlayerPrefs.HasKey(dataTransfer.recordID + "Voice1Vol")){
			recordingPlayer.volume = PlayerPrefs.GetFloat(dataTransfer.recordID + "Voice1Vol");
		}
		// Delays are written into the shared sync data object, where the sync panel reads them.
		if(PlayerPrefs.HasKey(dataTransfer.recordID + "musicDelay")){
			GameObject.Find ("Synce Data").GetComponent<RKSyncData>().musicDelay = PlayerPrefs.GetFloat(dataTransfer.recordID + "musicDelay");
		}
		if(PlayerPrefs.HasKey(dataTransfer.recordID + "voice1Delay")){
			GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice1Delay = PlayerPrefs.GetFloat(dataTransfer.recordID + "voice1Delay");
		}
		if(PlayerPrefs.HasKey(dataTransfer.recordID + "voice2Delay")){
			GameObject.Find ("Synce Data").GetComponent<RKSyncData>().voice2Delay = PlayerPrefs.GetFloat(dataTransfer.recordID + "voice2Delay");
		}
		// The stored effect name is matched against the mixer group names; the first match becomes
		// the voice's output, and if none matches the output is left unchanged.
		if(PlayerPrefs.HasKey(dataTransfer.recordID + "AssignedEffectForVoice1")){
			for(var i=0; i<mixerGroups.Length;i++){
				if(PlayerPrefs.GetString(dataTransfer.recordID + "AssignedEffectForVoice1") == mixerGroups[i].name){
					recordingPlayer.outputAudioMixerGroup = mixerGroups[i];
					break;
				}
			}
			// "Chorus" also enables the AudioChorusFilter on the player, so that component has to
			// exist on it; this runs whether or not a mixer group matched.
			if(PlayerPrefs.GetString(dataTransfer.recordID + "AssignedEffectForVoice1") == "Chorus"){
				recordingPlayer.GetComponent<AudioChorusFilter>().enabled = true;
			}
		}
		if(PlayerPrefs.HasKey(dataTransfer.recordID + "AssignedEffectForVoice2")){
			for(var i=0; i<mixerGroups.Length;i++){
				if(PlayerPrefs.GetString(dataTransfer.recordID + "AssignedEffectForVoice2") == mixerGroups[i].name){
					recordingPlayer2.outputAudioMixerGroup = mixerGroups[i];
					break;
				}
			}
			if(PlayerPrefs.GetString(dataTransfer.recordID + "AssignedEffectForVoice2") == "Chorus"){
				recordingPlayer2.GetComponent<AudioChorusFilter>().enabled = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	
	/// <summary>
	/// Reads voice 1's .wav through a file URL and waits for the request, then takes the clip as a
	/// streamed WAV. It waits frame by frame until the clip leaves the Loading and Unloaded states,
	/// and only a clip that did not end in Failed is handed to the recording player.
	/// </summary>
	IEnumerator loadClip1(){
		string filepath = savedPath + dataTransfer.recordID + "Voice1Record";
		Debug.Log(filepath);
		var w = new WWW("file:///" + filepath + ".wav");
		yield return w;
		if (w.error != null) {
			Debug.Log (w.error);
		}
		w.GetAudioClip(true, true, AudioType.WAV);
		clip1 = w.audioClip;
		clip1.LoadAudioData();
		clip1.name = Path.GetFileNameWithoutExtension(filepath);
		while (clip1.loadState == AudioDataLoadState.Loading ||clip1.loadState == AudioDataLoadState.Unloaded){
			Debug.LogError(w.error);
			yield return 0;
		}
		if (clip1.loadState == AudioDataLoadState.Failed) {
			Debug.Log("unable to load wav"+filepath);
		}
		else{
			Debug.Log("load Successful");
			recordingPlayer.clip = clip1;
		}
	}
	/// <summary>
	/// Same steps as loadClip1 for voice 2, writing clip2 and the second recording player.
	/// </summary>
	IEnumerator loadClip2(){
		string filepath = savedPath + dataTransfer.recordID + "Voice2Record";
		Debug.Log (filepath);
		var w = new WWW("file:///" + filepath + ".wav");
		yield return w;
		if (w.error != null) {
			Debug.Log (w.error);
		}
		w.GetAudioClip(true, true, AudioType.WAV);
		clip2 = w.audioClip;
		clip2.LoadAudioData();
		clip2.name = Path.GetFileNameWithoutExtension(filepath);
		while (clip2.loadState == AudioDataLoadState.Loading ||clip2.loadState == AudioDataLoadState.Unloaded){
			Debug.LogError(w.error);
			yield return 0;
		}
		if (clip2.loadState == AudioDataLoadState.Failed) {
			Debug.Log("unable to load wav"+filepath);
		}
		else{
			Debug.Log("load Successful");
			recordingPlayer2.clip = clip2;
		}
	}
}
