using Soomla.Store;

namespace Soomla {
    /// <summary>
    /// Event triggered when MarketItems refresh has failed.
    /// </summary>
    public class MarketItemsRefreshFailedEvent : SoomlaEvent {

        public string ErrorMessage;
	
		/// <summary>
		/// This overload passes a null sender to the two-argument constructor.
		/// </summary>
		public MarketItemsRefreshFailedEvent(string errorMessage) : this(errorMessage, null) { }

		public MarketItemsRefreshFailedEvent(string errorMessage, object sender) : base(sender) {
			ErrorMessage = errorMessage;
		}
		
    }
}
