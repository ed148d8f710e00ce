// Stand-in for the Flurry plugin's manager (global FlurryManager): initialised from the start;
// every event is kept in Events and logged. InitEvent exists for callers that wait on a later
// initialisation, which never comes since isInit is already true.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlurryManager
{
	public class Entry
	{
		public string eventId;
		/// <summary>
		/// The parameters passed, or null.
		/// </summary>
		public Hashtable parameters;
	}

	public static List<Entry> Events = new List<Entry>();

	private static FlurryManager _instance;

	public event Action InitEvent;

	public static FlurryManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FlurryManager();
			}
			return _instance;
		}
	}

	public static bool isInit
	{
		get { return true; }
	}

	public static void logEvent(string eventId)
	{
		logEvent(eventId, null);
	}

	public static void logEvent(string eventId, Hashtable parameters)
	{
		Entry entry = new Entry();
		entry.eventId = eventId;
		entry.parameters = parameters;
		Events.Add(entry);
		List<string> parts = new List<string>();
		if (parameters != null)
		{
			foreach (DictionaryEntry pair in parameters)
			{
				parts.Add(pair.Key + "=" + pair.Value);
			}
		}
		Debug.Log("[Flurry] " + eventId + " {" + string.Join(", ", parts) + "}");
	}
}
