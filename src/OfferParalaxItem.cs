/*
 * Shifts a UI element away from its starting position in proportion to a tilt vector and its own
 * scale factor.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferParalaxItem : MonoBehaviour
{
    private RectTransform rect;
    private Vector2 basePosition;
    [SerializeField]
    private float scaleFactor;

    public RectTransform GetRect { get { return rect; } }

    void Start ()
    {
        rect = GetComponent<RectTransform>();
        basePosition = rect.anchoredPosition;
    }

    public void SetScaleFactor( float scale)
    {
        scaleFactor = scale / 100f;
    }

    /// <summary>
    /// Offset is base times vector/10, times scaleFactor. For example, base (200,100), vector (1,0)
    /// and factor 0.5 give (190,100).
    /// </summary>
    public void SetVector(Vector2 vect)
    {
        Vector2 needVector = new Vector2(basePosition.x * vect.x / 10f, basePosition.y * vect.y / 10f);
        rect.anchoredPosition = basePosition - needVector * scaleFactor;
    }
}
