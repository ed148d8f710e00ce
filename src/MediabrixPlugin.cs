/*
 * A static pass-through that forwards each ad call unchanged to MediabrixPluginAndroid, giving
 * callers such as MediabrixManager one entry point.
 */
using UnityEngine;
using System.Collections.Generic;

public class MediabrixPlugin : MonoBehaviour {
	
	public static void Initialize (string url, string appId, MediaBrixAdEvents callbacks)
	{
		MediabrixPluginAndroid.Initialize (url, appId, callbacks);
	}
	
	/// <summary>
	/// The target names the ad zone, such as the identifiers MediabrixManager passes, and the vars
	/// go through as they are.
	/// </summary>
	public static void Load (string target, Dictionary<string,string> mbrixVars)
	{
		MediabrixPluginAndroid.Load (target, mbrixVars);
	}
	
	public static void Show (string target)
	{
		MediabrixPluginAndroid.Show (target);
	}
	
	public static void Pause ()
	{
		MediabrixPluginAndroid.Pause ();
	}
	
	public static void Resume ()
	{
		MediabrixPluginAndroid.Resume ();
	}
	
	public static void Destroy ()
	{
		MediabrixPluginAndroid.Destroy ();
	}
}
