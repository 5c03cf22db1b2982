/*
 * Holds process-wide stores: a lazily created PlayerPrefsStore, and Current, which falls back to
 * it when unset.
 */
namespace cydarel.Persistance
{
	public class Store
	{
		private static IStore playerPrefs;
		private static IStore current;

		public Store()
		{
		}

		public static IStore PlayerPrefs
		{
			get
			{
				if (playerPrefs == null) {
					playerPrefs = new PlayerPrefsStore ();
				}
				return playerPrefs;
			}
		}

		public static IStore Current
		{
			get
			{
				if (current == null)
				{
					current = PlayerPrefs;
				}
				return current;
			}
			// Setting null makes the next read of Current return the PlayerPrefs store again.
			set
			{
				current = value;
			}
		}
	}
}
