/*
 * Enter and Leave set GameConfig.OnMap to true and false, for the pointer events wired to them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CheckMap : MonoBehaviour {

	public void Enter (BaseEventData bed) {
		
		GameConfig.OnMap = true;
	}

	public void Leave (BaseEventData bed) {
		
		GameConfig.OnMap = false;
	}
}
