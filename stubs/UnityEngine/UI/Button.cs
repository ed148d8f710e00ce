// Stand-in for the Unity engine's UI Button: a click, when the button is active and interactable, runs onClick;
// as Unity's event system does, an exception in a handler is reported (Engine.Exceptions) and the game goes on.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !interactable)
				return;
			EventSystem.current.Select(gameObject);
			try
			{
				m_OnClick.Invoke();
			}
			catch (System.Exception e)
			{
				Engine.ReportException(e, this, "onClick");
			}
		}
	}
}
