/*
 * Animated bubble that ignores colour; Blow clears its board entry, keeping the object, then calls
 * the inherited DestroyBubble.
 */
using UnityEngine;

public class AquaBubble : BaseBubble {
	public AquaBubble()	{
	}

	protected override void Awake() {
		base.Awake();

		this.animator.enabled = true;
		this.animator.Play("AquaBall");
	}
	public override void SetColor(int color) {
		
	}
	public override void Blow() {
		this._bubbleManager.bubbleController.DestroyBubble(false);
		DestroyBubble();
	}
}
