namespace Soomla.Store {

	/// <summary>
	/// A representation of an event that is posted when Soomla is initialized.
	/// </summary>
	public class SoomlaStoreInitializedEvent : SoomlaEvent {
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public SoomlaStoreInitializedEvent()
			: this(null) {
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public SoomlaStoreInitializedEvent(object sender)
			: base(sender) {
		}
	}
}
