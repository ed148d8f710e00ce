// Stand-in for the Unity engine's UI Image: keeps its sprite, type and fill amount; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced
		}

		private Sprite m_Sprite;
		private Type m_Type = Type.Simple;
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		// Clamped to 0..1 as in Unity.
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		// Sizes the rect to the sprite's pixel size; a blank sprite has no size and leaves the rect as it is.
		public void SetNativeSize()
		{
			if (m_Sprite == null)
				return;
			Rect r = m_Sprite.textureRect;
			if (r.width <= 0f || r.height <= 0f)
				return;
			RectTransform rt = rectTransform;
			if (rt != null)
				rt.sizeDelta = new Vector2(r.width, r.height);
		}
	}
}
