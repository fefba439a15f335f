// Stand-in for the Soomla store SDK: the store's events, raised by SoomlaStore and the purchase types.
using System;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static Action<SoomlaStoreInitializedEvent> OnSoomlaStoreInitialized;
		public static Action<MarketItemsRefreshStartedEvent> OnMarketItemsRefreshStarted;
		public static Action<MarketItemsRefreshFinishedEvent> OnMarketItemsRefreshFinished;
		public static Action<MarketItemsRefreshFailedEvent> OnMarketItemsRefreshFailed;
		public static Action<MarketPurchaseEvent> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<RestoreTransactionsStartedEvent> OnRestoreTransactionsStarted;
	}
}
