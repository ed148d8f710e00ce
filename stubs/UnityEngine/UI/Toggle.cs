// Stand-in for the Unity engine's UI Toggle: isOn, and onValueChanged run whenever isOn changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		// The value is stored before the listeners run, so a listener setting it again sees it unchanged.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		// A click, when the toggle is active and interactable, flips isOn.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !interactable)
				return;
			EventSystem.current.Select(gameObject);
			isOn = !isOn;
		}
	}
}
