/*
 * Abstract way of paying for a linked item that buys with a payload, checks affordability and
 * reports the price.
 */
using UnityEngine;

namespace Soomla.Store {
    public abstract class PurchaseType {	
		public PurchasableVirtualItem	AssociatedItem = null;
		public abstract void   			Buy (string payload);
		public abstract bool   			CanAfford ();
		public abstract string 			GetPrice ();
    }
}
