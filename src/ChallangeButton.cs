/*
 * Shows a challenge's level progress text and makes the button visible; once UpdateButton has
 * stored a timer, each frame rewrites the countdown as "HH:MM:SS", and before that the timer text
 * is left untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallangeButton : MonoBehaviour {

	private SimpleTimer challangeTimer;

	public Text tf_lvl_counter;

	public Text tf_timer;

	public void UpdateButton(SimpleTimer timer, string progress) {
		challangeTimer = timer;
		tf_lvl_counter.text = progress;
		gameObject.SetActive (true);
	}

	public void CloseChallage() {
		gameObject.SetActive (false);
	}

	void Update(){
		if (challangeTimer != null) {
			tf_timer.text = challangeTimer.GetTimeString ("HH:MM:SS");
		}
	}
}
