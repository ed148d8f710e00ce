/*
 * Enlarged bubble that ignores color and, when blown, is destroyed at once without an animation.
 */
using UnityEngine;

public class DeathBubble : BaseBubble
{

	protected override void Awake ()
	{
		base.Awake();
		mainTransfrom.localScale = new Vector3(2.8f, 2.8f, 1f);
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
