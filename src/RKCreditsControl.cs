/*
 * Shows the credit balance as "Credits/TotalCredits" from PlayerPrefs, or "VIP" when VIP_USER is
 * 1. It also opens the Buy or DownloadsList scene behind the white loading overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class RKCreditsControl : MonoBehaviour
{
    public Text balance;
    public GameObject whiteLoad;
    public GameObject loadingCircle;
    
    
    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Rebuilt every frame, so a value changed elsewhere appears without a refresh call;
        // missing keys read as 0 and display as "0/0".
        if(PlayerPrefs.GetInt("VIP_USER") != 1)
        {
            balance.text = PlayerPrefs.GetInt("Credits").ToString() + "/" + PlayerPrefs.GetInt("TotalCredits").ToString();
        }
        else
        {
            balance.text = "VIP";
        }
        
    }
    public void openStore()
    {
        whiteLoad.SetActive(true);
        loadingCircle.SetActive(true);
        Application.LoadLevelAsync("Buy");
    }
    public void openDownloadManager()
    {
        whiteLoad.SetActive(true);
        loadingCircle.SetActive(true);
        Application.LoadLevelAsync("DownloadsList");
    }
}
