/*
 * Attaches handlers to every Soomla store event named in the constructor, though only item
 * purchases and unexpected errors do any work. A purchase is recorded in PlayerPrefs: the five
 * goods grant credits or VIP status, and the three packs start a timed pass. Every purchase then
 * disables ads and loads another scene. Subscriptions are added on construction and never removed,
 * so each extra instance runs every handler again.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class LocalStoreEventHandler{

				public LocalStoreEventHandler(){
					StoreEvents.OnMarketPurchase += onMarketPurchase;
					StoreEvents.OnMarketRefund += onMarketRefund;
					StoreEvents.OnItemPurchased += onItemPurchased;
					StoreEvents.OnGoodEquipped += onGoodEquipped;
					StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
					StoreEvents.OnGoodUpgrade += onGoodUpgrade;
					StoreEvents.OnBillingNotSupported += onBillingNotSupported;
					StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
					StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
					StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
					StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
					StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
					StoreEvents.OnMarketPurchaseDeferred += onMarketPurchaseDeferred;
					StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
					StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
					StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
					StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
					StoreEvents.OnVerificationStarted += onVerificationStarted;
					StoreEvents.OnIabServiceStarted += onIabServiceStarted;
					StoreEvents.OnIabServiceStopped += onIabServiceStopped;
				}

				/// <summary>
				/// Only logs the code and leaves the store as it is.
				/// </summary>
				public void onUnexpectedStoreError(int errorCode) {
				SoomlaUtils.LogError("ExampleEventHandler", "error with code: " + errorCode);
				}

				// PV items
				public void onMarketPurchase(PurchasableVirtualItem pvi, string payload,Dictionary<string,string> extra) {
				}

				public void onMarketRefund(PurchasableVirtualItem pvi) {
				}

				/// <summary>
				/// Runs for any purchased item, goods and currency packs alike. The IDs are checked
				/// one after another, and because they all differ, at most one branch matches. An
				/// unknown ID matches none but still reaches the ad flag and the scene load below.
				/// </summary>
				public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {

					if(pvi.ItemId == LocalStoreAssets.STARTER_ID ){
						PlayerPrefs.SetInt("STARTER_PACKisPurchased",1);
						// Credits and TotalCredits both grow by the pack's amount, starting from 0
						// when unset: Starter 5, Bronze 15, Silver 25, Golden 35. VIP gives no
						// credits but sets VIP_USER.
						PlayerPrefs.SetInt("Credits",PlayerPrefs.GetInt("Credits")+5);
						PlayerPrefs.SetInt("TotalCredits",PlayerPrefs.GetInt("TotalCredits")+5);
					}
					if(pvi.ItemId == LocalStoreAssets.BRONZE_ID ){
						PlayerPrefs.SetInt("BRONZE_PACKisPurchased",1);
						PlayerPrefs.SetInt("Credits",PlayerPrefs.GetInt("Credits")+15);
						PlayerPrefs.SetInt("TotalCredits",PlayerPrefs.GetInt("TotalCredits")+15);
					}
					if(pvi.ItemId == LocalStoreAssets.SILVER_ID ){
						PlayerPrefs.SetInt("SILVER_PACKisPurchased",1);
						PlayerPrefs.SetInt("Credits",PlayerPrefs.GetInt("Credits")+25);
						PlayerPrefs.SetInt("TotalCredits",PlayerPrefs.GetInt("TotalCredits")+25);
					}
					if(pvi.ItemId == LocalStoreAssets.GOLDEN_ID ){
						PlayerPrefs.SetInt("GOLDEN_PACKisPurchased",1);
						PlayerPrefs.SetInt("Credits",PlayerPrefs.GetInt("Credits")+35);
						PlayerPrefs.SetInt("TotalCredits",PlayerPrefs.GetInt("TotalCredits")+35);
					}
					if(pvi.ItemId == LocalStoreAssets.VIP_ID ){
						PlayerPrefs.SetInt("VIP_PACKisPurchased",1);
						PlayerPrefs.SetInt("VIP_USER",1);
					}

					if(pvi.ItemId == LocalStoreAssets.INF_15MIN.ItemId ){
						// Needs an object named TimeCheck that carries RKTimeLimiter in the
						// current scene. If Find returns null, this line throws and the ad flag
						// and scene load below are skipped.
						GameObject.Find("TimeCheck").GetComponent<RKTimeLimiter>().start15Min();
					}
					if(pvi.ItemId == LocalStoreAssets.INF_30MIN.ItemId ){
						GameObject.Find("TimeCheck").GetComponent<RKTimeLimiter>().start30Min();
					}
					if(pvi.ItemId == LocalStoreAssets.INF_1HOUR.ItemId ){
						GameObject.Find("TimeCheck").GetComponent<RKTimeLimiter>().start1Hour();
					}

					// Set after every purchase, whatever the item, so buying even a time pass
					// turns ads off.
					PlayerPrefs.SetInt("Ads Disabled",1);

					// This handler is a plain object subscribed to static events, so it keeps
					// receiving events after the scene changes.
					Application.LoadLevel("Bazaarche");
				}

				public void onGoodEquipped(EquippableVG good) {
				}

				public void onGoodUnequipped(EquippableVG good) {
				}

				public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
				}

				public void onBillingNotSupported() {
				}

				public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
				}

				public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
				}

				public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
				}

				public void onMarketPurchaseDeferred(PurchasableVirtualItem pvi, string payload) {
				}

				public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
				}

				public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
				}

				public void onRestoreTransactionsStarted() {
				}

				public void onRestoreTransactionsFinished(bool success) {
				}

				public void onVerificationStarted(PurchasableVirtualItem pvi) {
				}

				public void onSoomlaStoreInitialized() {

				}
				public void onIabServiceStarted() {
				
				}
				public void onIabServiceStopped() {
				
				}
}
