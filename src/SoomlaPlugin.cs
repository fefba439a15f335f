using UnityEngine;
using Soomla;
using Soomla.Store;
using System;
using System.Collections.Generic;

/// <summary>
/// Plain store singleton. GetInstance starts the store with the game's catalogue; one purchase
/// runs at a time, and its callbacks are dropped once it ends.
/// </summary>
public class SoomlaPlugin
{
	private static SoomlaPlugin s_instance;

	private Dictionary<string, string> m_prices = new Dictionary<string, string>();
	private Action<string> m_onSuccess;
	private Action<bool> m_onFinished;

	public static SoomlaPlugin GetInstance()
	{
		if(s_instance == null)
		{
			s_instance = new SoomlaPlugin();
			s_instance.Init();
		}

		return s_instance;
	}

	private void Init()
	{
		StoreEvents.OnSoomlaStoreInitialized += OnStoreInitialized;
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		StoreEvents.OnMarketItemsRefreshFailed += OnMarketItemsRefreshFailed;
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;

		SoomlaStore.Initialize(new StoreAssets());
	}

	public int ItemBalance(string itemId)
	{
		return StoreInventory.GetItemBalance(itemId);
	}

	public void GiveItem(string itemId, int amount)
	{
		StoreInventory.GiveItem(itemId, amount);
	}

	public void TakeItem(string itemId, int amount)
	{
		StoreInventory.TakeItem(itemId, amount);
	}

	public bool CheckItem(string itemId)
	{
		return ItemBalance(itemId) > 0;
	}

	/// <summary>
	/// Coin items compare the coin balance with their price; market items can always be tried.
	/// </summary>
	public bool CanAfford(string itemId)
	{
		return StoreInventory.CanAfford(itemId);
	}

	/// <summary>
	/// onSuccess gets the payload when the item is bought; onFinished (may be null) comes after,
	/// bought or not. A coin item the player cannot afford finishes with false at once.
	/// </summary>
	public void BuyItem(string itemId, Action<string> onSuccess, Action<bool> onFinished)
	{
		m_onSuccess = onSuccess;
		m_onFinished = onFinished;

		if(StoreInventory.CanAfford(itemId))
		{
			StoreInventory.BuyItem(itemId, itemId);
		}
		else
		{
			Finish(false, null);
		}
	}

	/// <summary>
	/// Market price with its currency, e.g. "$0.99"; empty until the market items are refreshed.
	/// </summary>
	public string GetStorePrice(string itemId)
	{
		string price;
		m_prices.TryGetValue(itemId, out price);
		return price ?? string.Empty;
	}

	public void Restore()
	{
		SoomlaStore.RestoreTransactions();
	}

	private void OnStoreInitialized(SoomlaStoreInitializedEvent storeInitialized)
	{
		foreach(string itemId in StoreAssets.OWNED_FROM_START)
		{
			if(!CheckItem(itemId))
			{
				GiveItem(itemId, 1);
			}
		}

		SoomlaStore.RefreshMarketItemsDetails();
	}

	private void OnMarketItemsRefreshFinished(MarketItemsRefreshFinishedEvent refreshFinished)
	{
		foreach(MarketItem marketItem in refreshFinished.getMarketItems())
		{
			m_prices[marketItem.ProductId] = marketItem.MarketPriceAndCurrency;
		}
	}

	private void OnMarketItemsRefreshFailed(MarketItemsRefreshFailedEvent refreshFailed)
	{
		Debug.Log("Store prices not refreshed: " + refreshFailed.ErrorMessage);
	}

	private void OnItemPurchased(PurchasableVirtualItem item, string payload)
	{
		Finish(true, payload);
	}

	private void OnMarketPurchase(MarketPurchaseEvent marketPurchase)
	{
		Finish(true, marketPurchase.Payload);
	}

	private void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
	{
		Finish(false, null);
	}

	private void OnRestoreTransactionsStarted(RestoreTransactionsStartedEvent restoreStarted)
	{
		Debug.Log("Restoring purchases");
	}

	/// <summary>
	/// The callbacks are cleared first, so a purchase started from them is not
	/// reported to the finished one.
	/// </summary>
	private void Finish(bool purchased, string payload)
	{
		Action<string> onSuccess = m_onSuccess;
		Action<bool> onFinished = m_onFinished;
		m_onSuccess = null;
		m_onFinished = null;

		if(purchased && onSuccess != null)
		{
			onSuccess(payload);
		}

		if(onFinished != null)
		{
			onFinished(purchased);
		}
	}
}
