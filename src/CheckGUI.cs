using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class CheckGUI : MonoBehaviour {

	// Whether the pointer is over any GUI element with this component.
	static bool over;

	public void Enter (BaseEventData bed) {
		over = true;
		GBB.UseGUI = true;
	}

	public void Leave (BaseEventData bed) {

		over = false;
		GBB.UseGUI = true;
		StartCoroutine (WaitFrame ());
	}

	IEnumerator WaitFrame () {
		// UseGUI stays true for 0.1 s after the pointer leaves, and after that while it is over
		// another element.
		yield return new WaitForSeconds (0.1f);

		if (!over)
			GBB.UseGUI = false;

	}
}
