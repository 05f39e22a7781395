/*
 * Declares the store catalogue handed to Soomla: five lifetime goods and three currency packs,
 * each bought through the market, plus one currency and one category that groups all eight item
 * IDs. The getters return new arrays over the same static instances, and the purchase handler
 * compares incoming item IDs against the ID constants and pack fields defined here.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class LocalStoreAssets : IStoreAssets {

						/// <summary>
						/// For every good, the item ID and the market product ID are the same
						/// string, and each must equal its matching *_ID constant, which the
						/// purchase handler compares against.
						/// </summary>
						public static VirtualGood STARTER_GOOD = new LifetimeVG("Starter","Upgrade to Pro","STARTER_PACK", new PurchaseWithMarket(new MarketItem("STARTER_PACK",50000)));

						public static VirtualGood BRONZE_GOOD = new LifetimeVG("Bronze","Upgrade to Pro","BRONZE_PACK", new PurchaseWithMarket(new MarketItem("BRONZE_PACK",100000)));
						
						public static VirtualGood SILVER_GOOD = new LifetimeVG("Silver","Upgrade to Pro","SILVER_PACK", new PurchaseWithMarket(new MarketItem("SILVER_PACK",150000)));

						public static VirtualGood GOLDEN_GOOD = new LifetimeVG("Golden","Upgrade to Pro","GOLDEN_PACK", new PurchaseWithMarket(new MarketItem("GOLDEN_PACK",200000)));

						public static VirtualGood VIP_GOOD = new LifetimeVG("VIP","Upgrade to Pro","VIP_PACK", new PurchaseWithMarket(new MarketItem("VIP_PACK",300000)));
						
						/// <summary>
						/// The category lists IDs rather than objects, and the pack IDs are
						/// literals, so renaming a pack's item ID means changing this list too.
						/// Using the constants declared below is fine because const values are
						/// fixed at compile time.
						/// </summary>
						public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(

			"General", new List<string>{ STARTER_ID, BRONZE_ID, SILVER_ID, GOLDEN_ID, VIP_ID, "INF_15MIN", "INF_30MIN", "INF_1HOUR" }
			);

    public const string STARTER_ID = "STARTER_PACK";
    public const string BRONZE_ID = "BRONZE_PACK";
    public const string SILVER_ID = "SILVER_PACK";
    public const string GOLDEN_ID = "GOLDEN_PACK";
    public const string VIP_ID = "VIP_PACK";
    // Virtual currencies
    public static VirtualCurrency COIN = new VirtualCurrency(
			"Coin",                               // Name
			"Local Currency for Tiny Breakout",                      // Description
			"coinID"                     // Item ID
		);

		// VirtualCurrencyPack
		public static VirtualCurrencyPack INF_15MIN = new VirtualCurrencyPack(
			"15min",                                         // Name
			"Infinit for 15 min",                                   // Description
			"INF_15MIN",                          // Item ID
			1,                                        // Number currency
			"coinID",                // Currency ID associated with this pack
			new PurchaseWithMarket("INF_15MIN",15000)
		);

    public static VirtualCurrencyPack INF_30MIN = new VirtualCurrencyPack(
			"30min",                                         // Name
			"Infinit for 15 min",                                   // Description
			"INF_30MIN",                          // Item ID
			1,                                        // Number currency
			"coinID",                // Currency ID associated with this pack
			new PurchaseWithMarket("INF_30MIN",15000)
		);

    public static VirtualCurrencyPack INF_1HOUR = new VirtualCurrencyPack(
			"60min",                                         // Name
			"Infinit for 15 min",                                   // Description
			"INF_1HOUR",                          // Item ID
			1,                                        // Number currency
			"coinID",                // Currency ID associated with this pack
			new PurchaseWithMarket("INF_1HOUR",15000)
		);

    void Start () {
    }

    void Update () {
    }
    
    public int GetVersion() { return 0; }

    public VirtualCurrency[] GetCurrencies() { return new VirtualCurrency[]{COIN}; }

	/// <summary>
	/// Each call builds a new array, but the items in it are the shared static instances.
	/// </summary>
	public VirtualGood[] GetGoods() { return new VirtualGood[]{STARTER_GOOD,BRONZE_GOOD,SILVER_GOOD,GOLDEN_GOOD,VIP_GOOD}; }

    public VirtualCurrencyPack[] GetCurrencyPacks() { return new VirtualCurrencyPack[]{INF_15MIN,INF_30MIN,INF_1HOUR};}

	public VirtualCategory[] GetCategories() { return new VirtualCategory[]{GENERAL_CATEGORY}; }

}
