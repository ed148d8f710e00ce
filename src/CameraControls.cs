/*
 * Raises GameEvents.OnScreenSizeChanged in any frame where the screen size differs from the last
 * size seen. Awake records the starting size, so startup raises nothing.
 */
using UnityEngine;

public class CameraControls : MonoBehaviour {
		public static float UnitsPerPixel = 0.01f, PixelsPerUnit = 100f;

		Vector2 lastScreenSize;

		void Awake() {
				lastScreenSize = new Vector2(Screen.width, Screen.height);
		}

		void Update() {
				Vector2 currentScreenSixe = new Vector2(Screen.width, Screen.height);

				if (lastScreenSize != currentScreenSixe) {
						lastScreenSize = currentScreenSixe;
						GameEvents.OnScreenSizeChanged();
				}
		}
}
