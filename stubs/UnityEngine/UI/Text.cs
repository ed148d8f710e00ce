// Stand-in for the Unity engine's UI Text: keeps its string; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string m_Text = string.Empty;

		// Null is stored as an empty string, as in Unity.
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}
}
