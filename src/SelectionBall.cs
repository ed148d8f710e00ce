/*
 * Unity component whose start and static methods do nothing.
 */
using UnityEngine;

public class SelectionBall : MonoBehaviour {
	void Start() {
	}

	public static void remove() {
	}

	public static void hide() {
	}
}
