// Stand-in for the Unity engine's Sprite: a blank image area of a texture (100 pixels per world unit).
namespace UnityEngine
{
	public class Sprite : Object
	{
		const float PixelsPerUnit = 100f;

		Texture2D spriteTexture;
		Vector2 pivot = new Vector2(0.5f, 0.5f);

		// Left, bottom, right, top in pixels.
		public Vector4 border { get; private set; }
		public Rect rect { get; private set; }

		// A blank sprite is 100x100 pixels with its pivot in the middle.
		public Sprite()
		{
			rect = new Rect(0f, 0f, PixelsPerUnit, PixelsPerUnit);
		}

		public Rect textureRect { get { return rect; } }

		public Texture2D texture
		{
			get
			{
				if (spriteTexture == null)
				{
					spriteTexture = new Texture2D((int)rect.width, (int)rect.height);
					spriteTexture.name = name;
				}
				return spriteTexture;
			}
		}

		// Local bounds around the pivot, in world units.
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / PixelsPerUnit, rect.height / PixelsPerUnit, 0f);
				Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
				return new Bounds(center, size);
			}
		}

		// pivot is relative to the rect (0..1).
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.spriteTexture = texture;
			sprite.rect = rect;
			sprite.pivot = pivot;
			if (texture != null) sprite.name = texture.name;
			return sprite;
		}
	}
}
