/*
 * Carries the market items from a finished refresh to event listeners. It stores the given list
 * reference and returns it through getMarketItems, and the sender is optional.
 */
using System.Collections.Generic;
using Soomla.Store;

namespace Soomla.Store {
	/// <summary>
	/// Event triggered when MarketItems refresh is finished.
	/// </summary>
	public class MarketItemsRefreshFinishedEvent : SoomlaEvent {
		private List<MarketItem> mMarketItems;

		public MarketItemsRefreshFinishedEvent(List<MarketItem> marketItems) : this(marketItems, null) { }
		
		public MarketItemsRefreshFinishedEvent(List<MarketItem> marketItems, object sender) : base(sender) {
			mMarketItems = marketItems;
		}

		public List<MarketItem> getMarketItems() { 
			return mMarketItems; 
		}
	}
}
