namespace Soomla.Store {

	/// <summary>
	/// A representation of an event that is posted when restoring transactions starts.
	/// </summary>
	public class RestoreTransactionsStartedEvent : SoomlaEvent {

		/// <summary>
		/// Constructor.
		/// </summary>
		public RestoreTransactionsStartedEvent()
			: this(null) {
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public RestoreTransactionsStartedEvent(object sender)
			: base(sender) {
		}
	}
}
