/*
 * Event for a market purchase. It carries the bought item, a payload string and extra details as
 * key/value pairs, all set at construction.
 */
using System.Collections.Generic;

namespace Soomla.Store {

	/// <summary>
	/// A representation of an event that is posted for an application market purchase.
	/// </summary>
	public class MarketPurchaseEvent : SoomlaEvent {

 	    public readonly PurchasableVirtualItem PurchasableVirtualItem;

 	    public readonly string Payload;

 	    /// <summary>
 	    /// Stored as passed in. Only the reference is read-only; the dictionary can still change.
 	    /// </summary>
 	    public readonly Dictionary<string, string> ExtraInfo;

 	    /// <summary>
 	    /// Passes a null sender.
 	    /// </summary>
 	    public MarketPurchaseEvent(PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<string, string> extraInfo)
 	        : this(purchasableVirtualItem, payload, extraInfo, null) {
 	    }

 	    public MarketPurchaseEvent(PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<string, string> extraInfo, object sender)
 	        : base(sender) {
 	        PurchasableVirtualItem = purchasableVirtualItem;
 	        Payload = payload;
 	        ExtraInfo = extraInfo;
 	    }
 	}
}
