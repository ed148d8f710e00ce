using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class CheckGUI : MonoBehaviour {

	public void Enter (BaseEventData bed) {
		GBB.UseGUI = true;
	}

	public void Leave (BaseEventData bed) {

		GBB.UseGUI = true;
		StartCoroutine (WaitFrame ());
	}

	IEnumerator WaitFrame () {
		// UseGUI stays true for 0.1 s after the pointer leaves.
		yield return new WaitForSeconds (0.1f);

		GBB.UseGUI = false;

	}
}
