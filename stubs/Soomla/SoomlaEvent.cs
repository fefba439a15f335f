// Stand-in for the Soomla store SDK: the base of the store's event objects.
namespace Soomla
{
	public class SoomlaEvent
	{
		public readonly object Sender;

		public SoomlaEvent(object sender)
		{
			Sender = sender;
		}
	}
}
