/*
 * Animated bubble that ignores color and, when blown, is destroyed at once without a blow
 * animation.
 */
using UnityEngine;

public class InfectBubble : BaseBubble {

	protected override void Awake ()
	{
		base.Awake();
		animator.enabled = true;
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
