// Stand-in for the DevToDev analytics SDK (global DevToDevSDK): every call is kept in Events and
// logged.
using System.Collections.Generic;
using UnityEngine;

public class DevToDevSDK
{
	public class Entry
	{
		/// <summary>
		/// The call: CustomEvent, InAppPurchase, Level, RealPayment or SocialNetworkConnect.
		/// </summary>
		public string kind;
		/// <summary>
		/// The event name for CustomEvent, else the purchase/payment id, level number or network.
		/// </summary>
		public string name;
		public Dictionary<string, object> data;
	}

	public static List<Entry> Events = new List<Entry>();

	public static void CustomEvent(string eventName, DevToDevCustomEventParams eventParams)
	{
		Record("CustomEvent", eventName, eventParams == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventParams.values));
	}

	public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, Dictionary<string, int> resources)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["purchaseType"] = purchaseType;
		data["purchaseAmount"] = purchaseAmount;
		if (resources != null)
		{
			foreach (KeyValuePair<string, int> pair in resources)
			{
				data[pair.Key] = pair.Value;
			}
		}
		Record("InAppPurchase", purchaseId, data);
	}

	public static void Level(int level, Dictionary<string, int> resources)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (resources != null)
		{
			foreach (KeyValuePair<string, int> pair in resources)
			{
				data[pair.Key] = pair.Value;
			}
		}
		Record("Level", level.ToString(), data);
	}

	public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["inAppPrice"] = inAppPrice;
		data["inAppName"] = inAppName;
		data["inAppCurrencyISOCode"] = inAppCurrencyISOCode;
		Record("RealPayment", paymentId, data);
	}

	public static void SocialNetworkConnect(DevToDevSocialNetwork socialNetwork)
	{
		Record("SocialNetworkConnect", socialNetwork.ToString(), new Dictionary<string, object>());
	}

	/// <summary>
	/// Record only keeps each call in Events and writes it to the Unity log; unlike the real
	/// DevToDev SDK, which sends events to the DevToDev analytics service, this stub sends nothing
	/// anywhere.
	/// </summary>
	private static void Record(string kind, string name, Dictionary<string, object> data)
	{
		Entry entry = new Entry();
		entry.kind = kind;
		entry.name = name;
		entry.data = data;
		Events.Add(entry);
		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, object> pair in data)
		{
			parts.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("[DevToDev] " + kind + " " + name + " {" + string.Join(", ", parts) + "}");
	}
}
