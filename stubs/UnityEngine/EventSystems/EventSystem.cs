// Stand-in for the Unity engine's EventSystem: the current UI event system and the object last clicked.
// No input modules or UI raycasts run; a click reaches a Button or Toggle through its OnPointerClick.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		// Host setting: what IsPointerOverGameObject answers (Unity would raycast the UI under the pointer).
		public static bool PointerOverGameObject;

		private static EventSystem s_Current;

		private GameObject m_CurrentSelected;

		// A scene would hold an EventSystem; when none is there, one is made on a new "EventSystem" object.
		public static EventSystem current
		{
			get
			{
				if (s_Current == null)
					s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
			set
			{
				s_Current = value;
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		// Called by Button and Toggle when they are clicked.
		internal void Select(GameObject selected)
		{
			m_CurrentSelected = selected;
		}

		public bool IsPointerOverGameObject()
		{
			return PointerOverGameObject;
		}

		protected virtual void OnEnable()
		{
			if (s_Current == null)
				s_Current = this;
		}

		protected virtual void OnDisable()
		{
			if (s_Current == this)
				s_Current = null;
		}

		// Main sends "Update" to it by message; there are no input modules to process.
		protected virtual void Update()
		{
		}
	}
}
