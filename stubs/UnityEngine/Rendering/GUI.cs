// Stand-in for the Unity engine's immediate-mode GUI: draws nothing; a text area hands its text back.
namespace UnityEngine
{
	public static class GUI
	{
		public static string TextArea(Rect position, string text)
		{
			return text;
		}
	}
}
