// Stand-in for the Unity engine's Selectable: the base of Button, Toggle and InputField.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}
	}
}
