/*
 * Bubble whose SetColor only scales it threefold, keeping its color code unchanged.
 */
using UnityEngine;

public class StoneBubble : BaseBubble {

	public override void SetColor (int color)
	{
		mainTransfrom.localScale = new Vector3(3, 3, 1);
	}
	public override void Blow()
	{
		_bubbleManager.bubbleController.DestroyBubble(false);
		DestroyBubble();
	}
}
