using System.Collections.Generic;

namespace Soomla.Store {

	/// <summary>
	/// A representation of an event that is posted when a market items refresh ends.
	/// </summary>
	public class MarketItemsRefreshFinishedEvent : SoomlaEvent {

	    private List<MarketItem> mMarketItems;

	    /// <summary>
	    /// Constructor.
	    /// </summary>
	    public MarketItemsRefreshFinishedEvent(List<MarketItem> marketItems)
	        : this(marketItems, null) {
	    }

	    /// <summary>
	    /// Constructor.
	    /// </summary>
	    public MarketItemsRefreshFinishedEvent(List<MarketItem> marketItems, object sender)
	        : base(sender) {
	        // Only the reference is stored, so later changes the caller makes to the list show
	        // through getMarketItems.
	        mMarketItems = marketItems;
	    }

	    /// <summary>
	    /// List of the details of all the market items.
	    /// </summary>
	    /// <returns>List of the details of all the market items.</returns>
	    public List<MarketItem> getMarketItems(){
	        // Returns the same list instance, or null if null was passed in.
	        return mMarketItems;
	    }
	}
}
