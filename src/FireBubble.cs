/*
 * Bubble that loops the FireBall animation from Awake, ignores color and is destroyed at once when
 * blown.
 */
using UnityEngine;

public class FireBubble : BaseBubble {

	protected override void Awake ()
	{
		base.Awake();
		animator.enabled = true;
		animator.Play("FireBall");
	}
	public override void SetColor (int color)
	{
	}
	public override void Blow()
	{
		_bubbleManager.bubbleController.DestroyBubble(false);
		DestroyBubble();
	}
}
