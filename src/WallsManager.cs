/*
 * Looks up a BubbleManager on each 2D collision and returns when none is found or its type exceeds
 * 1.
 */
using UnityEngine;

public class WallsManager : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D collision) {
		var bubbleManager = collision.gameObject.GetComponent<BubbleManager> ();
		if (bubbleManager == null) {
			return;
		}
		if (bubbleManager.type > 1)
			return;
	}
}
