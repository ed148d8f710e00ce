/*
 * Wraps a new Unity GameObject so it can be placed in screen-style coordinates: the x and y
 * setters cache the value and write it to the local position divided by
 * CameraControls.PixelsPerUnit.
 */
using UnityEngine;

public class GameObject2D {
    public GameObject gameObject;
    public Transform trans;
    private float _x, _y;
    public float screenToUnits;
    public float unitsToScreen = 100;

    public SpriteRenderer spriteRenderer;

	public GameObject2D(){
		gameObject = new GameObject();
		trans = gameObject.transform;
	}
    public float x {
        get {
            return _x;
        }
        set {
            trans.localPosition = new Vector3(value / CameraControls.PixelsPerUnit , trans.localPosition.y, trans.localPosition.z);
            this._x = value;
        }
    }

    public float y {
        get {
            return _y;
        }
        set {
            // Y is negated so larger values move the object down; with 100 pixels per unit, y = 50
            // gives local y -0.5.
            trans.localPosition = new Vector3(trans.localPosition.x , -value / CameraControls.PixelsPerUnit, trans.localPosition.z);
            this._y = value;
        }
    }

    public float height;

    public float width;
}
