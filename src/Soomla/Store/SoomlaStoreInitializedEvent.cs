using Soomla.Store;

namespace Soomla.Store {
    /// <summary>
    /// Event triggered when SoomlaStore succefully initialized.
    /// </summary>
    public class SoomlaStoreInitializedEvent : SoomlaEvent {

        /// <summary>
        /// Signal-only event. The parameterless constructor passes a null sender.
        /// </summary>
        public SoomlaStoreInitializedEvent() : this(null) {}

        public SoomlaStoreInitializedEvent(object sender) : base(sender) {
        }
    }
}
