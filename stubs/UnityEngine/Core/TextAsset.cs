// Stand-in for the Unity engine's TextAsset: a text file's contents; ToString() gives the text.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? "";
		}

		public string text
		{
			get { return m_Text; }
		}

		public override string ToString()
		{
			return m_Text;
		}
	}
}
