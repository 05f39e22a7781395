/*
 * Button handlers that start a Soomla purchase of one of three timed packs by item ID; the IDs
 * must match the items in the store assets passed to SoomlaStore.Initialize.
 */
using UnityEngine;

// this script just call inApp buildin function to buy an item
public class RKBuyLimitPacks : MonoBehaviour {

	//Start is called when the scene loaded
	void Start () {
	
	}
	
	//Update is called every frame if the script is enabled
	void Update () {
	
	}
	public void buy15min()
	{
		Soomla.Store.StoreInventory.BuyItem("INF_15MIN");
	}
	public void buy30min()
	{
		Soomla.Store.StoreInventory.BuyItem("INF_30MIN");
	}
	public void buy1hour()
	{
		Soomla.Store.StoreInventory.BuyItem("INF_1HOUR");
	}
}
