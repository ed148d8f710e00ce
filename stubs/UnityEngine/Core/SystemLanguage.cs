// Stand-in for the Unity engine's SystemLanguage: the device language (the host sets it through Engine.SystemLanguage).
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English,
		French,
		German,
		Italian,
		Russian,
		Spanish,
		Portuguese,
		Unknown
	}
}
