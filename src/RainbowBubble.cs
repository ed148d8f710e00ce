/*
 * Bubble that plays the Rainbow animation from Awake, ignores color and is destroyed at once when
 * blown.
 */
using UnityEngine;

public class RainbowBubble : BaseBubble {
	protected override void Awake ()
	{
		base.Awake();
		animator.enabled = true;
		animator.Play("Rainbow");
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
