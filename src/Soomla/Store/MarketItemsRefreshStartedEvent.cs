using Soomla.Store;

namespace Soomla.Store {
    /// <summary>
    /// Event triggered when MarketItems refresh started.
    /// </summary>
    public class MarketItemsRefreshStartedEvent : SoomlaEvent {

        /// <summary>
        /// Carries no data. The parameterless form passes a null sender.
        /// </summary>
        public MarketItemsRefreshStartedEvent() : this(null) {}

        public MarketItemsRefreshStartedEvent(object sender) : base(sender) {
        }
    }
}
