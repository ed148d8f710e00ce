using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Reads the Graph API reply of the "me" query: objects become Dictionary&lt;string, object&gt;,
/// arrays List&lt;object&gt;, strings string, numbers long or double, true/false bool.
/// </summary>
public static class FacebookUtils
{
	/// <summary>
	/// The whole reply: the player's own fields (id, name, first_name, last_name, picture.data.url, ...).
	/// </summary>
	public static Dictionary<string, object> DeserializeJSONProfile(string response)
	{
		using (JsonDocument document = JsonDocument.Parse(response))
		{
			return (Dictionary<string, object>)Convert(document.RootElement);
		}
	}

	/// <summary>
	/// The friends who play ("friends.data") followed by the invitable ones ("invitable_friends.data"),
	/// each a dictionary like the profile's.
	/// </summary>
	public static List<object> DeserializeJSONFriends(string response)
	{
		Dictionary<string, object> profile = DeserializeJSONProfile(response);
		List<object> friends = new List<object>();
		AddData(profile, "friends", friends);
		AddData(profile, "invitable_friends", friends);
		return friends;
	}

	private static void AddData(Dictionary<string, object> profile, string key, List<object> into)
	{
		object value;
		if (profile.TryGetValue(key, out value) && value is Dictionary<string, object>)
		{
			object data;
			if (((Dictionary<string, object>)value).TryGetValue("data", out data) && data is List<object>)
			{
				into.AddRange((List<object>)data);
			}
		}
	}

	private static object Convert(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				dictionary[property.Name] = Convert(property.Value);
			}
			return dictionary;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(Convert(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			long whole;
			if (element.TryGetInt64(out whole))
			{
				return whole;
			}
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
