/*
 * Animated bubble that is destroyed at once when blown.
 */
using UnityEngine;

public class TurbidBubble : BaseBubble
{
	protected override void Awake ()
	{
		base.Awake();
		animator.enabled = true;
	}

	public override void Blow()
	{
		// Unless the current ball is fire, aqua, light or rainbow, a free shot is granted after
		// 0.1 seconds.
		if(BubblesEventsController.Instance.CurrentBall != BubbleSpec.FIREBALL &&
			BubblesEventsController.Instance.CurrentBall != BubbleSpec.AQUABALL &&
				BubblesEventsController.Instance.CurrentBall != BubbleSpec.LIGHTBALL &&
				BubblesEventsController.Instance.CurrentBall != BubbleSpec.RAINBOW)
		{
			SimpleTimer.SetTimeout(LevelManager.Instance.shotManager.FreeShot, 0.1f);
		}
		_bubbleManager.bubbleController.DestroyBubble(false);
		DestroyBubble();
	}
}
