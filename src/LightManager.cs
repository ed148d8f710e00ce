/*
 * Turns the bubble it sits on into a kinematic, gravity-free body that reacts to bubble hits. The
 * first hit records that bubble's line. A later hit also blows this bubble if the hitter is locked
 * or linked, its line is -1, or its line exceeds startLine by more than 3. A hitter that is not
 * linked is then blown too, or, if locked, unlocked into a base bubble.
 */
using UnityEngine;

public class LightManager : MonoBehaviour {
	private int startLine;

	void Awake()
	{
		Rigidbody2D rigidbody2D = gameObject.AddComponent<Rigidbody2D> ();
		rigidbody2D.isKinematic = true;
		rigidbody2D.gravityScale = 0;
	}

	void OnCollisionEnter2D(Collision2D collision) {
		
		var bubble = collision.gameObject.GetComponent<BubbleManager> ();
		if (bubble == null) {
			return;
		}

		var isLink = bubble.bubbleController.bubbleData.bubbleState == BubbleState.link ? true : false;
		var isLock = bubble.bubbleController.bubbleData.bubbleSpecial == BubbleSpec.LOCK ? true : false;

		var index = BubbleController.GetIndexPosition (bubble.bubbleIndex);

		if (startLine == 0)
			startLine = index ["line"];
		else if (isLock || isLink || startLine - index ["line"] < -3 || index ["line"]  == -1) {
			var current = GetComponent<BubbleManager> ();
			var go = AnimationManager.ShowAnimation (AnimationType.SHOW_SCORE, (current.bubbleController.bubbleGO.position + new Vector3(0,0,-0.5f)));
			go.GetComponent<ScoreEffects> ().PlayEffect (GBB.Streak * 5 + 10, current.bubbleController.baseBubble._color);
			// Points are GBB.Streak * 5 + 10; streak 2 gives 20.
			Level.Instance.Score += GBB.Streak*5+10;
			current.bubbleController.baseBubble.Blow ();
		}
		if (isLink)
			return;
		if (bubble.bubbleController.bubbleData.bubbleSpecial != BubbleSpec.LOCK) {
			var go = AnimationManager.ShowAnimation (AnimationType.SHOW_SCORE, (bubble.bubbleController.bubbleGO.position + new Vector3(0,0,-0.5f)));
			go.GetComponent<ScoreEffects> ().PlayEffect (GBB.Streak * 5 + 10, bubble.bubbleController.baseBubble._color);
			Level.Instance.Score += GBB.Streak*5+10;
			bubble.bubbleController.baseBubble.Blow ();
		} else {
			var lockBubble = bubble.bubbleController.baseBubble as LockBubble;
			lockBubble.Unlock ();
			bubble.bubbleController.bubbleData.bubbleSpecial = BubbleSpec.BASE;
			GameAreaPlay.Instance.UpdateLocks ();
		}
	}
}
