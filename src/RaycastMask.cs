/*
 * Restricts UI hits on this Image to the sprite's visible pixels: each raycast maps the screen
 * point through the rect to a texel of the sprite's texture and accepts it only when that texel's
 * alpha is above zero.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
[RequireComponent(typeof(RectTransform))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
    private Image _image;

    private Sprite _sprite;

    private void Start()
    {
        this._image = base.GetComponent<Image>();
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {

        this._sprite = this._image.sprite;
        var rect = (RectTransform)transform;
        
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, sp, eventCamera, out localPoint);
        // Moves the origin from the pivot to the bottom-left corner: with width 100 and pivot 0.5,
        // local x -50 becomes 0 and 50 becomes 100.
        var pos_x = localPoint.x+rect.pivot.x*rect.rect.width;
        var pos_y = localPoint.y+rect.pivot.y*rect.rect.height;
        var pos = new Vector2(pos_x, pos_y);

        // The area of the sprite that appears in the UI, in texture coordinates.
        var textureRect = this._sprite.textureRect;
        // The area of our hitbox (the rect trasform, in UI space).
        var pivotBasedRect = rect.rect;

        var x = 0;
        var y = 0;

        if (this._image.type == Image.Type.Sliced)
        {
            // SLICED
            var border = this._sprite.border;

            // Border areas map one UI unit to one texel, counted from the nearest edge, and only
            // the middle stretches; with width 200, borders of 10 and a texture 40 wide at 0, x
            // 195 gives 40 - 5 = 35.
            if (pos.x < border.x)
            {
                x = Mathf.FloorToInt(textureRect.x + pos.x);
            }
            else if (pos.x > pivotBasedRect.width - border.z)
            {
                x = Mathf.FloorToInt(textureRect.x + textureRect.width - (pivotBasedRect.width - pos.x));
            }
            else
            {
                // With those numbers, x 105 gives 10 + 95 / 180 * 20 = 20.56, which is floored to
                // 20.
                x = Mathf.FloorToInt(textureRect.x + border.x + ((pos.x - border.x)
                    / (pivotBasedRect.width - border.x - border.z) * (textureRect.width - border.x - border.z)));
            }

            if (pos.y < border.y)
            {
                y = Mathf.FloorToInt(textureRect.y + pos.y);
            }
            else if (pos.y > pivotBasedRect.height - border.w)
            {
                y = Mathf.FloorToInt(textureRect.y + textureRect.height - (pivotBasedRect.height - pos.y));
            }
            else
            {
                y = Mathf.FloorToInt(textureRect.y + border.y + ((pos.y - border.y)
                    / (pivotBasedRect.height - border.y - border.w) * (textureRect.height - border.y - border.w)));
            }
        }
        else
        {
            // The point in the texture
            x = Mathf.FloorToInt(textureRect.x + textureRect.width * pos.x / pivotBasedRect.width);
            // The same scaling applies on y: a height of 128 over a texture 64 high turns y 32
            // into 16.
            y = Mathf.FloorToInt(textureRect.y + textureRect.height * pos.y / pivotBasedRect.height);
        }

        try
        {
            // GetPixel throws UnityException on a texture that is not readable; the handler logs
            // the object, removes this filter and rejects this hit.
            var color = this._sprite.texture.GetPixel(x, y);
            return (color.a > 0);
        }
        catch (UnityException)
        {
            WDebug.Log(base.gameObject);
            WDebug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this);
            return false;
        }
    }
}
