using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys out pictures (locked or unavailable things) with the desaturation material, and gives
/// them back their normal material.
/// </summary>
public static class DisplayUtils
{
	public static void DesaturateImage(Image image)
	{
		image.material = Framework.DESATURATION;
	}

	/// <summary>
	/// No material is the UI default.
	/// </summary>
	public static void CancelDesaturateImage(Image image)
	{
		image.material = null;
	}

	public static void DesaturateSprite(SpriteRenderer sprite)
	{
		sprite.material = Framework.DESATURATION;
	}

	public static void CancelDesaturateSprite(SpriteRenderer sprite)
	{
		sprite.material = Framework.M_SPRITES;
	}
}
