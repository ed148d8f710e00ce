using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The shooter ("pushka"): the stash of shots a level gives, the loaded bubbles (the current one in
/// the shooter slot, the next one beside it, and a third with the three-bubble booster), swapping,
/// extra and free shots, the out-of-shots check and the bonus shots fired when the level is won.
/// Shots are counted by the stash plus the loaded bubbles that came from it; bubbles put in front
/// by boosters, purchases or mystic bubbles cost no shot.
/// </summary>
public class ShotManager : MonoBehaviour
{
	/// <summary>
	/// Raised whenever the loaded bubbles change: a load, a shot, a swap or an added bubble.
	/// </summary>
	public event Action shotAction;

	/// <summary>
	/// Local positions of the shooter slots: the current bubble, the next, the third.
	/// </summary>
	private static readonly Vector3[] slots = new Vector3[] {
		new Vector3(0f, 0f, 0f),
		new Vector3(-2.2f, -0.6f, 0f),
		new Vector3(-3.9f, -0.6f, 0f)
	};

	private const float FREE_SHOT_PAUSE = 0.25f;

	private int stash;
	private List<GameObject> bubbles = new List<GameObject>();
	private List<GameObject> extraBubbles = new List<GameObject>();
	private GameObject firedBubble;
	private bool activateAllBubbles;
	private bool outOfShots;
	private bool failed;
	private bool checkRunning;
	private int session;

	void Awake() {
		FieldEvents.FinishLevel += OnFinishLevel;
	}

	void OnDestroy() {
		FieldEvents.FinishLevel -= OnFinishLevel;
	}

	/// <summary>
	/// The three-bubble booster: while true a third bubble is loaded and swapping runs through all
	/// three.
	/// </summary>
	public bool ActivateAllBubbles {
		get {
			return activateAllBubbles;
		}
		set {
			activateAllBubbles = value;
			Refill();
			Layout();
			RaiseShotAction();
		}
	}

	/// <summary>
	/// The bubble being fired from the moment Shot takes it until CleanCurrentBubble, otherwise the
	/// bubble in the shooter slot; null when the shooter is empty.
	/// </summary>
	public GameObject CurrentBubble {
		get {
			if (firedBubble != null) {
				return firedBubble;
			}
			return bubbles.Count > 0 ? bubbles[0] : null;
		}
	}

	/// <summary>
	/// The loaded bubbles, [0] in the shooter slot.
	/// </summary>
	public List<GameObject> CurrentBubbles {
		get {
			return bubbles;
		}
	}

	/// <summary>
	/// Shots left: the stash and the loaded bubbles taken from it.
	/// </summary>
	public int CurrentCountBubbles {
		get {
			int count = stash;
			foreach (GameObject bubble in bubbles) {
				if (!extraBubbles.Contains(bubble)) {
					count++;
				}
			}
			return count;
		}
	}

	public Color CurrentBubbleColor {
		get {
			return ColorOf(CurrentBubble);
		}
	}

	public Color NextBubbleColor {
		get {
			return ColorOf(bubbles.Count > 1 ? bubbles[1] : null);
		}
	}

	/// <summary>
	/// A new level: the loaded bubbles of the last one go, the stash holds countInStash shots. The
	/// bubbles are loaded by SwapBubble(true) once the field is built, so their colours come from
	/// the field.
	/// </summary>
	public void Initialization(int countInStash) {
		session++;
		ClearLoaded();
		stash = countInStash;
		activateAllBubbles = false;
		outOfShots = false;
		failed = false;
		checkRunning = false;
	}

	/// <summary>
	/// Swaps the current bubble with the next (or, with three loaded, moves it behind the others).
	/// With flag true it loads the shooter instead, as the level starts.
	/// </summary>
	public void SwapBubble(bool flag = false) {
		if (!flag) {
			int count = Math.Min(VisibleSlots(), bubbles.Count);
			if (count < 2) {
				return;
			}
			GameObject first = bubbles[0];
			bubbles.RemoveAt(0);
			bubbles.Insert(count - 1, first);
		}
		Refill();
		Layout();
		RaiseShotAction();
	}

	/// <summary>
	/// Takes the current bubble out of the shooter to be fired; it stays the CurrentBubble until
	/// CleanCurrentBubble. A bubble taken before that never left the shooter is fired again.
	/// </summary>
	public void Shot() {
		if (firedBubble != null && firedBubble.transform.parent == transform) {
			return;
		}
		firedBubble = null;
		if (bubbles.Count == 0) {
			return;
		}
		firedBubble = bubbles[0];
		bubbles.RemoveAt(0);
		extraBubbles.Remove(firedBubble);
	}

	/// <summary>
	/// The fired bubble has landed: the shooter reloads, and with no shot left (and the level not
	/// won) the pointer is held and the out-of-shots check starts.
	/// </summary>
	public void CleanCurrentBubble() {
		firedBubble = null;
		Refill();
		Layout();
		RaiseShotAction();

		if (!HasShots() && !LevelManager.Instance.complete) {
			outOfShots = true;
			PointerController.Instance.allowShow = false;
			if (!checkRunning) {
				StartCoroutine(WaitForStillField(session));
			}
		}
	}

	/// <summary>
	/// Adds count shots to the stash; with flag the added-moves animation plays.
	/// </summary>
	public void AddBubbles(int count, bool flag) {
		stash += count;
		Refill();
		Layout();
		if (flag && GameEvents.OnAddMovesAnimationPlay != null) {
			GameEvents.OnAddMovesAnimationPlay();
		}
		RaiseShotAction();
	}

	/// <summary>
	/// Puts a bubble in the shooter slot in front of the others, at no shot: a special ball (11
	/// rainbow, 12 fire, 13 aqua, 14 light, the BubbleSpec values) or a bubble of a colour id.
	/// </summary>
	public void AddFirstBubble(int type) {
		BubbleInfo data = new BubbleInfo();
		if (type >= (int)BubbleSpec.RAINBOW && type <= (int)BubbleSpec.LIGHTBALL) {
			data.bubbleSpecial = (BubbleSpec)type;
			data.color = GBB.GetBaseColor(data.bubbleSpecial);
		} else {
			data.bubbleSpecial = BubbleSpec.BASE;
			data.color = type;
		}
		GameObject bubble = BuildBubble(data);
		bubbles.Insert(0, bubble);
		extraBubbles.Add(bubble);
		Layout();
		RaiseShotAction();
	}

	/// <summary>
	/// Grants one shot (a blown turbid bubble).
	/// </summary>
	public void FreeShot() {
		stash++;
		Refill();
		Layout();
		RaiseShotAction();
	}

	/// <summary>
	/// Re-evaluates the out-of-shots state after shots were added: play resumes at once when there
	/// are shots again, otherwise the check waits for the field to settle and fails the level.
	/// The work is done before the first yield, and the waiting runs on the shooter, so it goes on
	/// when the caller (a dialog) is hidden.
	/// </summary>
	public IEnumerator CheckForNoBubbles() {
		if (HasShots()) {
			Resume();
		} else if (!checkRunning) {
			StartCoroutine(WaitForStillField(session));
		}
		yield break;
	}

	/// <summary>
	/// The level is won: every shot left (loaded and in the stash) is fired out of the shooter as a
	/// bonus ball that falls into the urns for points. Then the level ends through
	/// GameAreaPlay.CheckNoBubblesInGame(true).
	/// </summary>
	public IEnumerator FreeShots() {
		int token = session;
		List<GameObject> launched = new List<GameObject>();

		yield return new WaitForSeconds(0.5f);

		while (token == session && HasShots()) {
			if (bubbles.Count == 0) {
				Refill();
				// A new bubble gets its cover on its first frame.
				yield return null;
				continue;
			}
			GameObject bubble = bubbles[0];
			bubbles.RemoveAt(0);
			extraBubbles.Remove(bubble);
			Refill();
			Layout();
			RaiseShotAction();

			if (bubble != null) {
				LaunchBonusShot(bubble);
				launched.Add(bubble);
			}
			yield return new WaitForSeconds(FREE_SHOT_PAUSE);
		}

		// The balls get up to three seconds to reach the urns; the ones still about are removed.
		float waited = 0f;
		while (token == session && waited < 3f && launched.Exists(b => b != null)) {
			waited += Time.deltaTime;
			yield return null;
		}
		if (token != session) {
			yield break;
		}
		foreach (GameObject bubble in launched) {
			if (bubble != null) {
				Destroy(bubble);
			}
		}

		yield return StartCoroutine(GameAreaPlay.Instance.CheckNoBubblesInGame(true));
	}

	/// <summary>
	/// The world position of the shooter slot.
	/// </summary>
	public Vector3 GetCurrentPlaceCoordinates() {
		return transform.position;
	}

	private int VisibleSlots() {
		return activateAllBubbles ? 3 : 2;
	}

	private bool HasShots() {
		return bubbles.Count > 0 || stash > 0;
	}

	/// <summary>
	/// Loads bubbles from the stash until the visible slots are full, each of a colour the level
	/// placed on the field.
	/// </summary>
	private void Refill() {
		while (stash > 0 && bubbles.Count < VisibleSlots()) {
			BubbleInfo data = new BubbleInfo();
			data.bubbleSpecial = BubbleSpec.BASE;
			data.color = Level.Instance.GetColorInLevel();
			bubbles.Add(BuildBubble(data));
			stash--;
		}
	}

	/// <summary>
	/// A shot bubble, made the way the field makes its bubbles (BubbleController.CreateBubble),
	/// then held by the shooter.
	/// </summary>
	private GameObject BuildBubble(BubbleInfo data) {
		BubbleController controller;
		if (data.bubbleSpecial == BubbleSpec.BASE) {
			controller = new BubbleStandart(data);
		} else {
			controller = new BubbleSpecial(data);
		}
		controller.CreateBubble();
		GameObject bubble = controller.bubbleGO.gameObject;
		bubble.transform.parent = transform;
		bubble.transform.localRotation = Quaternion.identity;
		bubble.transform.localPosition = slots[0];
		return bubble;
	}

	/// <summary>
	/// Puts the loaded bubbles in their slots; those past the visible slots wait hidden.
	/// </summary>
	private void Layout() {
		int visible = VisibleSlots();
		for (int i = 0; i < bubbles.Count; i++) {
			GameObject bubble = bubbles[i];
			if (bubble == null) {
				continue;
			}
			if (i < visible) {
				bubble.transform.localPosition = slots[i];
				bubble.SetActive(true);
			} else {
				bubble.SetActive(false);
			}
		}
	}

	private void RaiseShotAction() {
		if (shotAction != null) {
			shotAction();
		}
	}

	/// <summary>
	/// Pointer tint of a loaded bubble: the colour of a plain bubble (the tints LockBubble uses),
	/// white for a special ball or none.
	/// </summary>
	private static Color ColorOf(GameObject bubble) {
		if (bubble == null) {
			return Color.white;
		}
		BubbleManager manager = bubble.GetComponent<BubbleManager>();
		if (manager == null || manager.bubbleController == null || manager.bubbleController.bubbleData.bubbleSpecial != BubbleSpec.BASE) {
			return Color.white;
		}
		switch (manager.bubbleController.bubbleData.color) {
		case 2:
			return Color.green;
		case 3:
			return new Color(0f, 1f, 1f);
		case 4:
			return new Color(1f, 0f, 1f);
		case 5:
			return new Color(1f, 1f, 0.3f);
		case 6:
			return Color.red;
		default:
			return Color.white;
		}
	}

	/// <summary>
	/// Waits until the field is still and play is open (no dialog, no move, no fall), then fails
	/// the level as out of balls, or resumes play if shots came back meanwhile (a free shot, a
	/// ball from a mystic bubble or a booster).
	/// </summary>
	private IEnumerator WaitForStillField(int token) {
		checkRunning = true;
		// Lets a free shot granted by a blown bubble arrive first.
		yield return new WaitForSeconds(0.5f);

		while (token == session && !LevelManager.Instance.complete && !HasShots()
		       && (!LevelManager.Instance.allowPlay || GameAreaPlay.Instance.inPositionCorrection
		           || !GameAreaPlay.Instance.realiseFinished || DialogManager.showList.Count > 0)) {
			yield return null;
		}
		if (token != session) {
			yield break;
		}
		checkRunning = false;
		if (LevelManager.Instance.complete) {
			yield break;
		}
		if (HasShots()) {
			Resume();
			yield break;
		}

		failed = true;
		LevelManager.Instance.allowPlay = false;
		PointerController.Instance.allowShow = false;
		TaskManager.OnGameLoose();
	}

	/// <summary>
	/// Shots are back after the shooter ran empty: the pointer, and play if the out-of-balls
	/// dialog stopped it, come back.
	/// </summary>
	private void Resume() {
		if (failed) {
			failed = false;
			LevelManager.Instance.allowPlay = true;
		}
		if (outOfShots) {
			outOfShots = false;
			PointerController.Instance.allowShow = true;
		}
	}

	/// <summary>
	/// A bonus ball at the end of a won level: it leaves the shooter with a kick upward and falls
	/// as a free bubble, worth its score in an urn.
	/// </summary>
	private void LaunchBonusShot(GameObject bubble) {
		bubble.SetActive(true);
		bubble.transform.parent = null;
		BubbleManager manager = bubble.GetComponent<BubbleManager>();
		manager.bubbleController.AddCollider();
		manager.BubbleScore = 100;
		BubbleFreeManager freeManager = bubble.AddComponent<BubbleFreeManager>();
		freeManager.Init(manager);
		Rigidbody2D body = bubble.GetComponent<Rigidbody2D>();
		if (body != null) {
			body.AddForce(new Vector2(UnityEngine.Random.Range(-4f, 4f), 12f), ForceMode2D.Impulse);
		}
	}

	/// <summary>
	/// The level is over (won, lost or left): pending checks and bonus shots stop and the loaded
	/// bubbles go.
	/// </summary>
	private void OnFinishLevel() {
		session++;
		ClearLoaded();
		stash = 0;
		outOfShots = false;
		failed = false;
		checkRunning = false;
		RaiseShotAction();
	}

	private void ClearLoaded() {
		foreach (GameObject bubble in bubbles) {
			if (bubble != null) {
				Destroy(bubble);
			}
		}
		bubbles.Clear();
		extraBubbles.Clear();
		firedBubble = null;
	}
}
