using UnityEngine;

namespace Soomla.Store
{
    /// <summary>
    /// This event is fired when a restore transactions process has been initiated 
    /// on external services which will return after done.
    /// </summary>
    public class RestoreTransactionsStartedEvent : SoomlaEvent
    {
        /// <summary>
        /// Carries no data and only signals that the restore has started. The parameterless form
        /// passes a null sender.
        /// </summary>
        public RestoreTransactionsStartedEvent() : this(null) { }
        
        public RestoreTransactionsStartedEvent(object sender) : base(sender) {
        }
    }
}
