// Stand-in for Fabric Crashlytics (Fabric.Crashlytics.Crashlytics): keys and the user identifier
// are kept in memory and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
	public class Crashlytics
	{
		public static Dictionary<string, string> Keys = new Dictionary<string, string>();

		public static string UserIdentifier;

		public static void SetKeyValue(string key, string value)
		{
			Keys[key] = value;
			Debug.Log("[Crashlytics] " + key + " = " + value);
		}

		public static void SetUserIdentifier(string identifier)
		{
			UserIdentifier = identifier;
			Debug.Log("[Crashlytics] user " + identifier);
		}
	}
}
