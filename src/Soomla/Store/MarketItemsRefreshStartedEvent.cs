namespace Soomla.Store {

	/// <summary>
	/// A representation of an event that is posted when a market items refresh starts.
	/// </summary>
	public class MarketItemsRefreshStartedEvent : SoomlaEvent {

		/// <summary>
		/// Constructor.
		/// </summary>
		public MarketItemsRefreshStartedEvent()
			: this(null) {
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public MarketItemsRefreshStartedEvent(object sender)
			: base(sender) {
		}

	}
}
