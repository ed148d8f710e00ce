/*
 * Drives a blur amount on this object's material from the Up and Down buttons, keeps it between 0
 * and 20, and shows it on screen.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour {
	
	float value;
	
	
	// Use this for initialization
	void Start () {
		value = 0;
		var mat = transform.renderer.material;
		mat.SetFloat("_blurSizeXY", value);
	}
	
	// Update is called once per frame
	void Update () {
		var mat = transform.renderer.material;
		if (Input.GetButton("Up")) {
			// The value rises one unit per second while the button is held, so going from 0 to 20
			// takes 20 seconds.
			value += Time.deltaTime;
			if (value > 20)
				value = 20.0f;
			mat.SetFloat("_blurSizeXY", value);
		} else if (Input.GetButton("Down")) {
			
			value = (value - Time.deltaTime) % 20;
			// Clamps at 0 when the last frame's step runs past zero.
			if (value < 0)
				value = 0.0f;
			mat.SetFloat("_blurSizeXY", value);
		}
	}
	
	void OnGUI () {
		GUI.TextArea(new Rect(10, 10, 200, 50), "Press the 'Up' and 'Down' arrows \nto interact with the blur plane\nCurrent value: " + value);
	}
}
