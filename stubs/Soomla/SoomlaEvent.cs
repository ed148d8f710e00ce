// Stand-in for the Soomla SDK's event base class (Soomla.SoomlaEvent), the base of the event
// classes in src/Soomla/.
namespace Soomla
{
	public class SoomlaEvent
	{
		protected readonly object Sender;

		public SoomlaEvent(object sender)
		{
			Sender = sender;
		}
	}
}
