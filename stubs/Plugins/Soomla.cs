// Stand-in for the Soomla store billing plugin: the item catalogue types, store events and an offline market.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem {
		public string ItemId { get; }
		protected VirtualItem(string name, string description, string itemId) { ItemId = itemId; }
	}

	public abstract class PurchaseType { }

	public class MarketItem {
		public MarketItem(string productId, double price) { }
	}

	public class PurchaseWithMarket : PurchaseType {
		public PurchaseWithMarket(MarketItem marketItem) { }
		public PurchaseWithMarket(string productId, double price) : this(new MarketItem(productId, price)) { }
	}

	public abstract class PurchasableVirtualItem : VirtualItem {
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { }
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood {
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class EquippableVG : LifetimeVG {
		public EquippableVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class UpgradeVG : LifetimeVG {
		public UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory {
		public VirtualCategory(string name, List<string> goodsItemIds) { }
	}

// The market never sends most of these; they exist so handlers can subscribe.
#pragma warning disable CS0067
	public static class StoreEvents {
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketRefund;
		public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static event Action<EquippableVG> OnGoodEquipped;
		public static event Action<EquippableVG> OnGoodUnEquipped;
		public static event Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
		public static event Action OnBillingNotSupported;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static event Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred;
		public static event Action OnRestoreTransactionsStarted;
		public static event Action<bool> OnRestoreTransactionsFinished;
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<int> OnUnexpectedStoreError;
		public static event Action<PurchasableVirtualItem> OnVerificationStarted;
		public static event Action OnIabServiceStarted;
		public static event Action OnIabServiceStopped;

		internal static void SoomlaStoreInitialized() { OnSoomlaStoreInitialized?.Invoke(); }
		internal static void UnexpectedStoreError(int errorCode) { OnUnexpectedStoreError?.Invoke(errorCode); }
		internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) { OnMarketPurchaseCancelled?.Invoke(item); }
		internal static void MarketPurchaseStarted(PurchasableVirtualItem item) { OnMarketPurchaseStarted?.Invoke(item); }
		internal static void MarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra) { OnMarketPurchase?.Invoke(item, payload, extra); }
		internal static void ItemPurchased(PurchasableVirtualItem item, string payload) { OnItemPurchased?.Invoke(item, payload); }
	}
#pragma warning restore CS0067

	public static class SoomlaStore {
		// The market answers unpaid unless a test sets this.
		public static bool MarketPays;
		internal static IStoreAssets Assets;
		public static bool Initialized { get; private set; }

		public static void Initialize(IStoreAssets assets) {
			Assets = assets;
			Initialized = true;
			StoreEvents.SoomlaStoreInitialized();
		}
	}

	public static class StoreInventory {
		public static void BuyItem(string itemId) {
			PurchasableVirtualItem item = null;
			if (SoomlaStore.Initialized) {
				var items = new List<PurchasableVirtualItem>(SoomlaStore.Assets.GetGoods());
				items.AddRange(SoomlaStore.Assets.GetCurrencyPacks());
				item = items.Find(i => i.ItemId == itemId);
			}
			if (item == null) {
				// Unknown item, or the store is not initialized.
				StoreEvents.UnexpectedStoreError(1);
			} else if (!SoomlaStore.MarketPays) {
				StoreEvents.MarketPurchaseCancelled(item);
			} else {
				StoreEvents.MarketPurchaseStarted(item);
				StoreEvents.MarketPurchase(item, "", new Dictionary<string, string>());
				StoreEvents.ItemPurchased(item, "");
			}
		}
	}

	public static class SoomlaUtils {
		public static void LogError(string tag, string message) { Debug.Log(tag + ": " + message); }
	}
}
