// Stand-in for the Unity engine's BaseVertexEffect: a component that edits the vertices of the Graphic beside it.
// Nothing is drawn, so no mesh is built and ModifyVertices is called only by whoever asks for it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseVertexEffect : UIBehaviour
	{
		private Graphic m_Graphic;

		protected Graphic graphic
		{
			get
			{
				if (m_Graphic == null)
					m_Graphic = GetComponent<Graphic>();
				return m_Graphic;
			}
		}

		public abstract void ModifyVertices(List<UIVertex> verts);
	}
}
