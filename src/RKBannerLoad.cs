/*
 * Resets the shared navigation state when the first page opens, then downloads that page's banner
 * image and a flag that can disable the banner's button. Start clears the manifest and front-page
 * lists in the Data Transfer object and seeds the scene history with "Bazaarche" before the
 * coroutine starts. The coroutine keeps the banner hidden and the fade effects off until both
 * requests finish. If either request fails, it only turns the fades back on and leaves the banner
 * hidden.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class RKBannerLoad : MonoBehaviour
{
    public GameObject banner;
    public GameObject loadingCircle;
    public GameObject whitePanel;
    private RKDataTransfer dataTransfer;

    // Use this for initialization
    void Start ()
    {
        dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
        /*initiating first page parameters*/
        dataTransfer.manifest.Clear();
        dataTransfer.front.Clear();
        dataTransfer.LastSceneName.Clear();
        dataTransfer.LastSceneName.Add("Bazaarche");

        /*load the first page*/
        StartCoroutine(loadBanner());
    }
    // Update is called once per frame
    void Update () {
    
    }
    public IEnumerator loadBanner()
    {
        /*URL*/
        WWW w = new WWW(RKDictionary.storageAddress+"banner/banner");
        WWW w2 = new WWW(RKDictionary.storageAddress + "banner/disabled");

        while (!w.isDone || !w2.isDone)
        {
            loadingCircle.GetComponent<RKFadeOut>().enabled = false;
            whitePanel.GetComponent<RKFadeOut>().enabled = false;
            banner.SetActive(false);
            yield return null;
        }
        if (w.error != null || w2.error != null)
        {
            loadingCircle.GetComponent<RKFadeOut>().enabled = true;
            whitePanel.GetComponent<RKFadeOut>().enabled = true;
            yield break;
        }
        // Drops the first three bytes before decoding (the length of a UTF-8 byte order mark), so
        // the remaining text must be exactly "1" to disable the button.
        string man = Encoding.UTF8.GetString(w2.bytes, 3, w2.bytes.Length - 3);
        if(man == "1")
        {
            banner.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        banner.SetActive(true);

        loadingCircle.GetComponent<RKFadeOut>().enabled = true; 
        whitePanel.GetComponent<RKFadeOut>().enabled = true; 
        //Banner
        Texture2D textur = new Texture2D(2, 2);
        w.LoadImageIntoTexture(textur);
        banner.GetComponent<RawImage>().texture = textur;
    }
}
