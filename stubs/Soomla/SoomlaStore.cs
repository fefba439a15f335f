// Stand-in for the Soomla store SDK: the store itself (catalogue, market purchases, restore).
using System.Collections.Generic;
using System.Globalization;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		private static Dictionary<string, VirtualItem> s_items;
		private static Dictionary<string, PurchasableVirtualItem> s_marketItems;

		public static void Initialize(IStoreAssets storeAssets)
		{
			s_items = new Dictionary<string, VirtualItem>();
			s_marketItems = new Dictionary<string, PurchasableVirtualItem>();

			foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
			{
				s_items[currency.ItemId] = currency;
			}

			foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
			{
				Add(pack);
			}

			foreach (LifetimeVG good in storeAssets.GetGoods())
			{
				Add(good);
			}

			if (StoreEvents.OnSoomlaStoreInitialized != null)
			{
				StoreEvents.OnSoomlaStoreInitialized(new SoomlaStoreInitializedEvent());
			}
		}

		private static void Add(PurchasableVirtualItem item)
		{
			s_items[item.ItemId] = item;

			PurchaseWithMarket market = item.PurchaseType as PurchaseWithMarket;
			if (market != null)
			{
				s_marketItems[market.MarketItem.ProductId] = item;
			}
		}

		/// <summary>
		/// Null for an id the catalogue does not have (or before Initialize).
		/// </summary>
		internal static VirtualItem GetItem(string itemId)
		{
			VirtualItem item = null;
			if (s_items != null)
			{
				s_items.TryGetValue(itemId, out item);
			}
			return item;
		}

		/// <summary>
		/// The market's prices are the catalogue's, shown in dollars, e.g. 0.99 gives "$0.99".
		/// </summary>
		public static void RefreshMarketItemsDetails()
		{
			if (StoreEvents.OnMarketItemsRefreshStarted != null)
			{
				StoreEvents.OnMarketItemsRefreshStarted(new MarketItemsRefreshStartedEvent());
			}

			if (s_marketItems == null)
			{
				if (StoreEvents.OnMarketItemsRefreshFailed != null)
				{
					StoreEvents.OnMarketItemsRefreshFailed(new MarketItemsRefreshFailedEvent("store not initialized"));
				}
				return;
			}

			List<MarketItem> marketItems = new List<MarketItem>();
			foreach (PurchasableVirtualItem item in s_marketItems.Values)
			{
				MarketItem marketItem = ((PurchaseWithMarket)item.PurchaseType).MarketItem;
				marketItem.MarketPriceAndCurrency = "$" + marketItem.Price.ToString("0.00", CultureInfo.InvariantCulture);
				marketItems.Add(marketItem);
			}

			if (StoreEvents.OnMarketItemsRefreshFinished != null)
			{
				StoreEvents.OnMarketItemsRefreshFinished(new MarketItemsRefreshFinishedEvent(marketItems));
			}
		}

		/// <summary>
		/// Asks the billing stand-in, which answers on the next frame as the market's dialog answers
		/// later; a paid purchase gives the item (a pack gives its coins).
		/// </summary>
		public static void BuyMarketItem(string productId, string payload)
		{
			PurchasableVirtualItem item = s_marketItems[productId];
			BillingDialog.Open(() => Answer(productId, payload, item));
		}

		private static void Answer(string productId, string payload, PurchasableVirtualItem item)
		{
			if (StoreBilling.Buy(productId, item is VirtualCurrencyPack))
			{
				StoreInventory.GiveItem(item.ItemId, 1);

				if (StoreEvents.OnMarketPurchase != null)
				{
					StoreEvents.OnMarketPurchase(new MarketPurchaseEvent(item, payload, new Dictionary<string, string>()));
				}
			}
			else if (StoreEvents.OnMarketPurchaseCancelled != null)
			{
				StoreEvents.OnMarketPurchaseCancelled(item);
			}
		}

		/// <summary>
		/// Gives back what the billing stand-in holds as paid (it keeps no consumable packs).
		/// </summary>
		public static void RestoreTransactions()
		{
			if (StoreEvents.OnRestoreTransactionsStarted != null)
			{
				StoreEvents.OnRestoreTransactionsStarted(new RestoreTransactionsStartedEvent());
			}

			foreach (string productId in StoreBilling.Restore())
			{
				PurchasableVirtualItem item;
				if (s_marketItems != null && s_marketItems.TryGetValue(productId, out item))
				{
					StoreInventory.GiveItem(item.ItemId, 1);
				}
			}
		}
	}

	/// <summary>
	/// The market's purchase dialog: gives its answer in its first Update, then closes.
	/// </summary>
	internal class BillingDialog : UnityEngine.MonoBehaviour
	{
		private System.Action m_answer;

		internal static void Open(System.Action answer)
		{
			UnityEngine.GameObject dialog = new UnityEngine.GameObject("BillingDialog");
			DontDestroyOnLoad(dialog);
			dialog.AddComponent<BillingDialog>().m_answer = answer;
		}

		private void Update()
		{
			Destroy(gameObject);
			m_answer();
		}
	}
}
