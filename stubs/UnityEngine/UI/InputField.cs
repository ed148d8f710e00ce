// Stand-in for the Unity engine's UI InputField: the game only shows or hides it.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
	}
}
