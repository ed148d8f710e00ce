// Stand-in for the DevToDev SDK's custom event parameters (global DevToDevCustomEventParams): the
// values put are kept by name.
using System;
using System.Collections.Generic;

public class DevToDevCustomEventParams
{
	internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public void Put(string key, int value)
	{
		values[key] = value;
	}

	public void Put(string key, long value)
	{
		values[key] = value;
	}

	public void Put(string key, string value)
	{
		values[key] = value;
	}

	public void Put(string key, double value)
	{
		values[key] = value;
	}

	public void Put(string key, float value)
	{
		values[key] = value;
	}

	public void Put(string key, DateTime value)
	{
		values[key] = value;
	}
}
