/*
 * Opens a content directory on the storage server. CallDir records the directory name in the
 * shared Data Transfer object and starts a coroutine that fetches the directory's manifest text
 * and front image together. While loading, the white panel and loading circle are shown; if either
 * request fails they are hidden and the server-error panel appears. On success the manifest, front
 * texture and target scene are appended to the shared lists and the scene loads asynchronously, so
 * each opened directory adds one entry to each list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RKCallDirectory : MonoBehaviour
{
    private RKDataTransfer dataTransfer;
    public string DirectoryName;
    public GameObject whiteLoad;
    public GameObject loadingCircle;
    public GameObject serverError;
    public string sceneTobeLoaded;

    // Use this for initialization
    void Start ()
    {
        dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
    public void CallDir()
    {
        var url = RKDictionary.storageAddress + DirectoryName;
        dataTransfer.DirectoryCall = DirectoryName;
        StartCoroutine(loadManifest(url));
    }
    
    IEnumerator loadManifest(string url)
    {
        whiteLoad.SetActive(true);
        loadingCircle.SetActive(true);

        string urlFront = url + "/front";
        url = url + "/manifest";
        Debug.Log(url);
        WWW w = new WWW(url);
        Debug.Log(urlFront);
        WWW w2 = new WWW(urlFront);
        while (!w.isDone || !w2.isDone)
        {
            yield return null;
        }
        if (w.error != null || w2.error != null)
        {
            whiteLoad.SetActive(false);
            loadingCircle.SetActive(false);            
            serverError.SetActive(true);
            yield break;
        }

        // As in the banner loader, the first three bytes are dropped before the manifest is
        // decoded.
        string man = Encoding.UTF8.GetString(w.bytes, 3, w.bytes.Length - 3);

        dataTransfer.manifest.Add(man);

        Texture2D frontPag = new Texture2D(2, 2);
        w2.LoadImageIntoTexture(frontPag);
        dataTransfer.front.Add(frontPag);
        // Pushed onto the scene history; RKCreditsBuy reads the last entry of this list when
        // Escape leads back.
        dataTransfer.LastSceneName.Add(sceneTobeLoaded);
        Application.LoadLevelAsync(sceneTobeLoaded);
    }
}
