/*
 * Spins the object about its up axis for a random 1.5 to 2.5 seconds, slides it to (0, 1.5, 0),
 * starts the add_bubbles effect there through GameAreaPlay, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class BallsManager : MonoBehaviour {
	public Hashtable bubbleData;
	float timeToShow;

	void Start(){
		timeToShow = Random.Range (1.5f, 2.5f);
		transform.localScale = new Vector3 (1, 1, 1);
		StartCoroutine (ShowBallsEffect ());
	}

	IEnumerator ShowBallsEffect(){
		yield return new WaitForEndOfFrame ();
		while (timeToShow > 0) {
			transform.Rotate (Vector3.up * Time.deltaTime * 180);
			timeToShow -= Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}

		var startPosition = transform.position;
		var endPosition = new Vector3 (0, 1.5f, 0);
		var time = 0.3f;
		while (time > 0) {
			time -= Time.deltaTime;
			// 1 - time/0.3 rises from 0 to 1 as time runs down; at time 0.15 the object is
			// halfway.
			transform.position = Vector3.Lerp (startPosition, endPosition, 1 - (time / 0.3f));
			yield return new WaitForEndOfFrame ();
		}
		WDebug.LogError ("Add Bubble");
		StartCoroutine (GameAreaPlay.Instance.ShowEffect (endPosition, "add_bubbles", 1f));

		Destroy (transform.gameObject);
	}
}
