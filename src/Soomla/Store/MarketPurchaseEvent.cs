using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
    /// <summary>
    /// This event is fired when a market purchase has been initiated and before the
    /// external billing service has been checked.
    /// </summary>
    public class MarketPurchaseEvent : SoomlaEvent {

        /// <summary>
        /// These fields are set once in the constructor. The ExtraInfo dictionary's contents can
        /// still be changed after that.
        /// </summary>
        public readonly PurchasableVirtualItem PurchasableVirtualItem;
        public readonly string Payload;
        public readonly Dictionary<String, String> ExtraInfo;

        /// <summary>
        /// This overload passes a null sender.
        /// </summary>
        public MarketPurchaseEvent(PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<String, String> extraInfo) : this (purchasableVirtualItem, payload, extraInfo, null) { }

        public MarketPurchaseEvent(PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<String, String> extraInfo, object sender) : base(sender) {
            PurchasableVirtualItem = purchasableVirtualItem;
            Payload = payload;
            ExtraInfo = extraInfo;
        }
    }
}
