// Stand-in for the Chartboost SDK's ad location (ChartboostSDK.CBLocation): a named place; the same
// name gives the same instance.
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		private static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation>();

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public static CBLocation locationFromName(string name)
		{
			string key = name ?? string.Empty;
			CBLocation location;
			if (!locations.TryGetValue(key, out location))
			{
				location = new CBLocation(key);
				locations.Add(key, location);
			}
			return location;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
