/*
 * Bubble that ignores color and, when touched, plays a sound and hands back a random special type.
 */
using UnityEngine;

public class MysticBubble : BaseBubble
{
	private BubbleSpec[] specials =
        new BubbleSpec[]{
			BubbleSpec.AQUABALL,
			BubbleSpec.FIREBALL,
			BubbleSpec.RAINBOW,
            BubbleSpec.LIGHTBALL,
			BubbleSpec.SPIDER,
			BubbleSpec.STONE,
            BubbleSpec.INFECT,
			BubbleSpec.BOMB,
            BubbleSpec.DEATH};
	
	public override void SetColor (int color)
	{
	}
	public override void Blow()
	{
		_bubbleManager.bubbleController.DestroyBubble(false);
		DestroyBubble();
	}

    public BubbleSpec TouchBubble()
    {
	    SoundCollection.PlaySound(SoundEffects.BALL_MYSTIC);

        // Range(0, 8.9) over the nine entries truncates to an index from 0 to 8.
        return specials[(int)Random.Range(0, specials.Length-0.1f)];
    }
}
