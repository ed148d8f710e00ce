// Stand-in for the Unity engine's Graphic: a UI element's colour and material, kept as state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private Color m_Color = new Color(1f, 1f, 1f, 1f);
		private Material m_Material;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		// Unity rebuilds the mesh later; nothing is drawn here, so there is no mesh to rebuild.
		public virtual void SetVerticesDirty()
		{
		}
	}
}
