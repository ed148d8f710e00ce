/*
 * Bubble kind that passes the "Special" label to the base BubbleConstructor, at a given position
 * or for the launcher.
 */
using UnityEngine;


public class BubbleSpecial : BubbleController {

    // Constructor for data
    public BubbleSpecial(int index, BubbleInfo data) :
        base(index, data) {
    }
	public BubbleSpecial(BubbleInfo data) : base(data)
	{
	}
	
	// Show bubble in game
	public override void ShowBubble(Vector3 startPosition) {
        BubbleConstructor(startPosition, "Special");
	}
    public override void CreateBubble() {
        // Builds at the origin with the extra "forLauncher" argument, as ShowBubble does not.
        BubbleConstructor(new UnityEngine.Vector3(0, 0, 0), "Special","forLauncher");
    }

}
