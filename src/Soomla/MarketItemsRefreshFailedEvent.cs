namespace Soomla {

	/// <summary>
	/// A representation of an event that is posted when a market items refresh attempt fails.
	/// </summary>
	public class MarketItemsRefreshFailedEvent : SoomlaEvent {
		public string ErrorMessage;

		/// <summary>
		/// Both constructors store ErrorMessage as passed, null included; the one-argument form
		/// sends a null sender.
		/// </summary>
		public MarketItemsRefreshFailedEvent(string errorMessage)
			: this(errorMessage, null) {
		}

		public MarketItemsRefreshFailedEvent(string errorMessage, object sender)
			: base(sender) {
			this.ErrorMessage = errorMessage;
		}
	}
}
