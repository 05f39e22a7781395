/*
 * Records the game's audio output during one full run of the song into a raw float file under
 * persistentDataPath, then writes a WAV header over the start of that file, reloads it as an
 * AudioClip and passes the clip to SavWav under a "Rap Star" folder. startExporting starts the
 * ExportProcess coroutine. ExportProcess restarts playback through the Stop and Play buttons and
 * sets isRecording. While isRecording is set, OnAudioFilterRead on the audio thread appends each
 * buffer's samples to binwriter, until the coroutine detaches the writer under lock(this).
 * Progress shows on the process panel's two fill bars and status text, and the temporary file is
 * deleted once the copy is saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.EventSystems;
using System;
using PersianSupportForSilverlight;

public class RKExportWav : MonoBehaviour
{

    /// <summary>
    /// Root of the export UI; Start takes its children 1, 2 and 3 as the start, process and finish
    /// panels, so that child order has to stay fixed.
    /// </summary>
    public GameObject saveToMemory;

    AudioSource musicPlayer;

    string fileSelectedName;

    GameObject playBtn;
    GameObject stopBtn;
    /// <summary>
    /// Shared between the coroutine and OnAudioFilterRead; null means there is nowhere to write,
    /// and it is swapped out only inside lock(this).
    /// </summary>
    System.IO.BinaryWriter binwriter;

    /// <summary>
    /// Set only after playback has been restarted for export and cleared before the writer is
    /// detached; OnAudioFilterRead checks it before taking the lock.
    /// </summary>
    bool isRecording = false;

    Image overall;
    Image musicBar;

    AudioClip exportedWAV;

    RKDataTransfer dataTransfer;

    GameObject startPanel;
    GameObject processPanel;
    GameObject finishPanel;

    Text processText;
    Text AddressText;

    // Use this for initialization
    void Start()
    {

        playBtn = GameObject.Find("Play");
        stopBtn = GameObject.Find("Stop");
        musicPlayer = GameObject.Find("Music Player").GetComponent<AudioSource>();
        dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();

        startPanel = saveToMemory.transform.GetChild(1).gameObject;
        processPanel = saveToMemory.transform.GetChild(2).gameObject;
        finishPanel = saveToMemory.transform.GetChild(3).gameObject;

        processText = processPanel.transform.GetChild(0).GetComponent<Text>();
        overall = processPanel.transform.GetChild(1).GetChild(0).GetComponent<Image>();
        musicBar = processPanel.transform.GetChild(2).GetChild(0).GetComponent<Image>();

		// Pre-fills the file-name field (child 3 of the start panel) with the song name saved
		// under songID + "SongName", upper-cased and with a suffix; ExportProcess later reads the
		// same field as the output name.
		startPanel.transform.GetChild(3).GetComponent<InputField>().text = PlayerPrefs.GetString(dataTransfer.songID + "SongName").ToUpper() + " Rap Star";
    }
    public void Openpanels()
    {
        // Hides the object two levels above the currently selected UI element, then opens the
        // export UI with only its start panel visible.
        EventSystem.current.currentSelectedGameObject.transform.parent.parent.gameObject.SetActive(false);
        Debug.Log(EventSystem.current.currentSelectedGameObject.transform.parent.parent.gameObject.name);

        saveToMemory.SetActive(true);
        startPanel.SetActive(true);
        processPanel.SetActive(false);
        finishPanel.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {

    }


    //Main Compile fonctions
    public void startExporting()
    {
        StartCoroutine(ExportProcess());
    }

    IEnumerator ExportProcess()
    {
        Debug.Log("stage1");
        
		// The directory is created before File.Delete runs, since Delete accepts a missing file
		// but not a missing directory.
		string buildPath = Application.persistentDataPath + "/build/";
		if (!Directory.Exists(buildPath)){
			Directory.CreateDirectory(buildPath);
		}
        
		var filename = buildPath + "record1.wav";

        File.Delete(filename);

		// FileMode.Create creates or truncates the file; samples are appended from offset 0, and
		// the header is written over the start of the stream once capture ends.
		FileStream stream = new FileStream(filename, FileMode.Create);
        binwriter = new BinaryWriter(stream);

        startPanel.SetActive(false);

        Debug.Log("stage2");

        processPanel.SetActive(true);
        musicBar.gameObject.transform.parent.gameObject.SetActive(true);

        PersianMaker pm = new PersianMaker();

        processText.text = pm.ToPersian("در حال پردازش ...");
        processText.text = processText.text.Substring(1);

        musicBar.type = Image.Type.Filled;
        musicBar.fillMethod = Image.FillMethod.Horizontal;

        musicBar.fillAmount = 0;


        overall.type = Image.Type.Filled;
        overall.fillMethod = Image.FillMethod.Horizontal;

        // Overall progress moves in fixed quarters: 0.25 while recording, 0.5 while the header is
        // written, 0.75 while reloading and 1 when saved.
        overall.fillAmount = 0.25f;
        

        // Stop resets the music and voice players to their sync delays, so Play starts a fresh run
        // rather than continuing from the current position.
        stopBtn.GetComponent<RKStop>().RKCommand();
        playBtn.GetComponent<RKPlay>().RKCommand();
        isRecording = true;



        // Polls once per frame until the music stops; for example, at 45 s into a 180 s clip the
        // bar fills to 0.25 and the label reads %25.
        while (musicPlayer.isPlaying)
        {
            musicBar.fillAmount = musicPlayer.time / musicPlayer.clip.length;

            int percent = Mathf.RoundToInt(musicPlayer.time / musicPlayer.clip.length * 100);
            Debug.Log(musicPlayer.time);
            processPanel.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = "%" + percent.ToString();
            yield return null;
        }

		musicBar.gameObject.transform.parent.gameObject.SetActive(false);

        Debug.Log("stage3");
        overall.fillAmount = 0.50f;

        processText.text = pm.ToPersian("ذخیره فایل خام ...");
        processText.text = processText.text.Substring(1);

        //Start writing
        isRecording = false;

        // The writer field is cleared under the lock before the header is written, so
        // OnAudioFilterRead finishes its buffer and then stops appending to the stream.
        BinaryWriter closewriter;
        lock (this)
        {
            closewriter = binwriter;
            binwriter = null;
        }

        // In the WAV standard, format tag 3 means IEEE float, which matches the 4-byte floats that
        // BinaryWriter.Write(float) stores; the header declares two channels at the mixer's output
        // rate.
        int subformat = 3;
        int numchannels = 2;
        int numbits = 32;
        int samplerate = AudioSettings.outputSampleRate;
        Debug.Log(AudioSettings.outputSampleRate);
        long pos;

        // pos is the total number of bytes written; for example, 1,000,044 bytes gives a RIFF size
        // of 1,000,036 and a data size of 1,000,000.
        pos = closewriter.BaseStream.Length;
        closewriter.Seek(0, SeekOrigin.Begin);

        closewriter.Write((byte)'R');
        closewriter.Write((byte)'I');
        closewriter.Write((byte)'F');
        closewriter.Write((byte)'F');

        closewriter.Write((uint)(pos - 8));

        closewriter.Write((byte)'W');
        closewriter.Write((byte)'A');
        closewriter.Write((byte)'V');
        closewriter.Write((byte)'E');
        closewriter.Write((byte)'f');
        closewriter.Write((byte)'m');
        closewriter.Write((byte)'t');
        closewriter.Write((byte)' ');

        // The fmt chunk body is 16 bytes: format, channels, rate, byte rate, block align and bits.
        closewriter.Write((uint)16);

        closewriter.Write((ushort)subformat);
        closewriter.Write((ushort)numchannels);
        closewriter.Write((uint)samplerate);
        // Byte rate and block align follow from the fields above: at 48000 Hz, 48000 × 2 × 4 =
        // 384000 bytes per second and 8 bytes per frame.
        closewriter.Write((uint)(samplerate * numchannels * numbits / 8));
        closewriter.Write((ushort)(numchannels * numbits / 8));
        closewriter.Write((ushort)numbits);

        closewriter.Write((byte)'d');
        closewriter.Write((byte)'a');
        closewriter.Write((byte)'t');
        closewriter.Write((byte)'a');

        // Data size is the file length minus the 44 header bytes.
        closewriter.Write((uint)(pos - 44));

        // Returns to the end of the data before flushing; Close also closes the underlying
        // FileStream.
        closewriter.Seek((int)pos, SeekOrigin.Begin);

        closewriter.Flush();
        closewriter.Close();

        Debug.Log("stage4");

        overall.fillAmount = 0.75f;

        processText.text = pm.ToPersian("تغییر فرمت فایل خام ...");
        processText.text = processText.text.Substring(1);

        WWW w = new WWW("file:///" + filename);

        while (!w.isDone)
        {

            yield return null;
        }

        exportedWAV = w.GetAudioClip(false, false);

        Debug.Log("stage5");

        processText.text = pm.ToPersian("ذخیره فایل نهایی ...");
        processText.text = processText.text.Substring(1);
        SavWav sv = new SavWav();


        fileSelectedName = startPanel.transform.GetChild(3).GetComponent<InputField>().text;
        // The destination is the storage root from GetAndroidExternalFilesDir plus "/Rap Star/";
        // on other platforms that root is an empty string.
        sv.Save(GetAndroidExternalFilesDir() + "/Rap Star/" + fileSelectedName + ".wav", exportedWAV, 0.6f);

        overall.fillAmount = 1;

        processPanel.SetActive(false);
        finishPanel.SetActive(true);
        finishPanel.transform.GetChild(1).GetComponent<Text>().text = GetAndroidExternalFilesDir() + "/Rap Star/" + fileSelectedName + ".wav";
		
		// Only the temporary record1.wav is removed; the copy saved by SavWav stays.
		File.Delete(filename);

    }

    /// <summary>
    /// Unity calls this on the audio thread with each interleaved output buffer; while recording,
    /// every float is appended as 4 bytes.
    /// </summary>
    void OnAudioFilterRead(float[] data, int numChannels)
    {
        if (isRecording)
        { //write if recording

            // Guards the gap after the writer is detached but before isRecording has been read as
            // false; the lock keeps the main thread from detaching it mid-buffer.
            lock (this)
            {
                if (binwriter == null)
                {
                    return;
                }


                for (var i = 0; i < data.Length; i++)
                {
                    binwriter.Write(data[i]);
                }
            }
        }

    }

    /// <summary>
    /// Asks the current Android activity for getExternalFilesDir(null) over JNI; returns an empty
    /// string on other platforms, and also when the call throws, in which case it logs a warning.
    /// </summary>
    static string GetAndroidContextExternalFilesDir()
    {
        string path = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        path = jo.Call<AndroidJavaObject>("getExternalFilesDir", null).Call<string>("getAbsolutePath");
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Error fetching native Android external storage dir: " + e.Message);
            }
        }

        return path;
    }
   
   /// <summary>
   /// On Android, returns the first candidate mount point that exists, checked in array order; if
   /// none exists, or on other platforms, it falls back to the app's external files directory,
   /// which may be empty.
   /// </summary>
   public static string GetAndroidExternalFilesDir()
   {
       var candidatePaths = new[] { "/mnt/sdcard","/sdcard", "/storage/sdcard0", "/storage/sdcard1", "/storage/extSdCard", "/susbcard0", "/susbcard1" };
       
       if (Application.platform == RuntimePlatform.Android)
       {
           for (int i = 0; i < candidatePaths.Length; ++i)
           {
               if (System.IO.Directory.Exists(candidatePaths[i]))
                   return candidatePaths[i];
           }
       }

       return GetAndroidContextExternalFilesDir();       
   }
   

}
