/*
 * Gives one shared GreetingManager, creating a named GameObject on first access unless Awake
 * registered one, and shows a random greeting with sound.
 */
using UnityEngine;

public class GreetingManager : MonoBehaviour {

	private static GreetingManager gm = null;
	public static GreetingManager Instance {
		get {
			if (gm == null) {
				GameObject newObj = new GameObject ();
				gm = newObj.AddComponent<GreetingManager>();
				newObj.name = "GreetingManager";
			}
			return gm;
		}
	}

	void Awake () {
		if (gm == null) {
			gm = this;
		}
	}

	public GameObject[] greetings;

	public void ShowGreeting(int cnt){
		// Passes at streak 5, 7, 9 and so on, or when cnt is at least 15; streak 6 with cnt 10
		// returns.
		if (GBB.Streak == 5 || (GBB.Streak > 5 && (GBB.Streak-5) % 2 == 0) || cnt >= 15) {

		} else {
			return;
		}

		SoundCollection.PlaySound((SoundEffects)UnityEngine.Random.Range(50,52));

		GameObject go = greetings [(int)UnityEngine.Random.Range (0, greetings.Length-0.1f)];
		go.SetActive (true);
		go.GetComponent<Animator> ().Play ("Greeting");
		float scale = Screen.width/1000f;
		go.GetComponent<RectTransform> ().localScale = new Vector3 (scale,scale,1);
	}
}
