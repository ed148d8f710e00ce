/*
 * Scores bubbles that fall into the barrel's trigger and shows the points. Each bubble adds
 * baseScore plus its BubbleScore to Level.Instance.Score and is destroyed. When no fly-up text is
 * moving, ShowScore plays the barrel animation and a random sound, then floats the total upward.
 * Points that arrive during a flight pile up in nextFlyUpTextScore and join the next text.
 * RealiseBubble and StartFreeShot events separately show a score overlay for 5 or 15 seconds on a
 * shared countdown.
 */
using UnityEngine;
using System.Collections;

public class BarrelManager : MonoBehaviour {
	private const float secondShow = 5f;
	private const float secondFinalShow = 15f;
	public int baseScore;
	public int bochkaId;
	public GameObject flyUpTextPrefab;
	public int nextFlyUpTextScore;
	public bool scoreInFly;
	public GameObject scoreEffectGO;
	private Animator scoreEffectAnimator;
	private float currentTimer;
	private bool showedScore;
	private Transform mainTransfrom;
	private string nameStartAnim = "ShowUrnScores";
	private string nameHideAnim = "HideUrnScores";

	void Start()
	{
		scoreEffectGO.SetActive (false);
		mainTransfrom = transform;
		scoreEffectAnimator = scoreEffectGO.GetComponent<Animator> ();

		GameEvents.RealiseBubble += () => {
			StartShowScores(secondShow);
		};
		GameEvents.StartFreeShot +=() => {
			StartShowScores(secondFinalShow);
		};
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		BubbleManager bubbleManager = coll.gameObject.GetComponent<BubbleManager>();
		if (bubbleManager != null) 
		{
			// The fly-up total shows the points added to Score.
			nextFlyUpTextScore += baseScore + bubbleManager.BubbleScore;
			Level.Instance.Score += baseScore +  bubbleManager.BubbleScore;
			bubbleManager.bubbleController.DestroyBubble ();


			if (!scoreInFly) 
			{
				scoreInFly = true;
				StartCoroutine (ShowScore (nextFlyUpTextScore));
				// The reset comes after the coroutine gets the value, so hits during the flight
				// start a new tally.
				nextFlyUpTextScore = 0;
			}
		}
	}

	private void StartShowScores(float second)
	{
		// Time is added only when less than the new span remains: 3s left plus a 5s event gives
		// 8s, while 6s left stays 6s. A running overlay reads the new timer.
		currentTimer = currentTimer < second ? currentTimer + second : currentTimer ;
		if (showedScore)
			return;
		StartCoroutine (ShowScoreEffect (second));
	}

	IEnumerator ShowScoreEffect (float waiting)
	{
		showedScore = true;
		scoreEffectGO.SetActive (true);
		scoreEffectAnimator.Play (nameStartAnim);
		while (currentTimer > 0) {
			currentTimer -= Time.deltaTime;
			yield return null;
		}
		scoreEffectAnimator.Play (nameHideAnim);
		showedScore = false;
	}

	IEnumerator ShowScore(int score)
	{
		yield return null;
		animator.Play ("urnAnim");
		SoundCollection.PlaySound ((SoundEffects)UnityEngine.Random.Range (18, 23));
		var position = mainTransfrom.position + new Vector3 (0, 1, -2);
		var go = Instantiate (flyUpTextPrefab,position, Quaternion.identity) as GameObject;
		var text = go.GetComponent<TextMesh> ();
		var moveT = go.transform;
		text.text = score.ToString ();

		Vector3 endPosition = new Vector3 (position.x, position.y + 2.9f, position.z);
		const float smooth = 1.5f;
		// Lerp closes only part of the gap each frame, so the loop ends 0.5 units short instead of
		// waiting to arrive.
		do 
		{
			moveT.position = Vector3.Lerp (moveT.position, endPosition, Time.deltaTime * smooth);
			yield return new WaitForEndOfFrame();
			position = moveT.position;
		} while (position.y < endPosition.y - 0.5f);

		Destroy (go);
		scoreInFly = false;
	}

	public Animator animator;
}
