// Stand-in for the Unity engine's Material: a blank asset keeping its colour and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Color color { get; set; }

		public Material()
		{
			color = Color.white;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}
	}
}
