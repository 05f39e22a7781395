/*
 * Store screen that disables the buttons of packs already bought, and the time-limit button for
 * VIP users, based on PlayerPrefs keys. Each buy button forwards to Soomla's StoreInventory with
 * that pack's item id. On Escape, the first open panel in the panels list closes. If no panel is
 * open, the exit panel is shown; if no exit panel is assigned, the screen fades back to the last
 * scene in the shared scene history.
 */
using System.Security.Cryptography;
using Soomla.Store;
using UnityEngine;
using WEB;

public class RKCreditsBuy : MonoBehaviour
{
    private RKDataTransfer dataTransfer;
    public GameObject starter;
    public GameObject bronze;
    public GameObject silver;
    public GameObject golden;
    public GameObject vip;
    public GameObject timelimit;
    public GameObject whiteLoad;
    public GameObject loadingCircle;
    public GameObject[] panels;
    public GameObject exitPanel;
    public string backedScene;
    private bool readyToExit = true;

    // Use this for initialization
    void Start ()
    {
		// Only the key's presence is checked, not its value.
		if(PlayerPrefs.HasKey("STARTER_PACKisPurchased"))
        {
            starter.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        if(PlayerPrefs.HasKey("BRONZE_PACKisPurchased"))
        {
            bronze.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        if(PlayerPrefs.HasKey("SILVER_PACKisPurchased"))
        {
            silver.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        if(PlayerPrefs.HasKey("GOLDEN_PACKisPurchased"))
        {
            golden.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        if(PlayerPrefs.HasKey("VIP_PACKisPurchased"))
        {
            vip.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }

        // GetInt returns 0 when the key is absent, so users without the key count as non-VIP.
        if(PlayerPrefs.GetInt("VIP_USER") == 1)
        {
            timelimit.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }

        dataTransfer = GameObject.Find("Data Transfer").GetComponent<RKDataTransfer>();
    }
    
    // Update is called once per frame
    void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Only one panel closes per press, the first active one in array order, and clearing
            // readyToExit stops the same press from also exiting.
            for(int i=0;i<panels.Length;i++)
            {
             	// Unassigned or destroyed entries convert to false and are skipped.
             	if(panels[i])
                {
                    if(panels[i].activeSelf)
                    {
                        panels[i].SetActive(false);
                        readyToExit = false;
                        break;
                    }
                }   
            }
            if(readyToExit == true)
            {
                if(exitPanel)
                {
                    exitPanel.SetActive(true);
                }
                else
                {
                    // Uses the last scene in the history without removing it from the list.
                    RKLoadFade.loadScene.levelName = dataTransfer.LastSceneName[dataTransfer.LastSceneName.Count - 1];
                    RKLoadFade.loadScene.fadePanel = whiteLoad;
                    RKLoadFade.loadScene.loadingCircle = loadingCircle;
                    RKLoadFade.loadScene.load();
                }
            }
            // Reset after every press so the next Escape can exit again.
            readyToExit = true;
        }
	}

    public void buyStarterPack()
    {
        // Starts the purchase of this item id; nothing here writes the isPurchased keys that Start
        // reads.
        StoreInventory.BuyItem("STARTER_PACK");
    }
    public void buyBronzePack()
    {
        StoreInventory.BuyItem("BRONZE_PACK");
    }
    public void buySilverPack()
    {
        StoreInventory.BuyItem("SILVER_PACK");
    }
    public void buyGoldenPack()
    {
        StoreInventory.BuyItem("GOLDEN_PACK");
    }
    public void buyVIPPack()
    {
        StoreInventory.BuyItem("VIP_PACK");
    }
}
