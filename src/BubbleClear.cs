/*
 * Bubble kind that passes the "Clear" label to the base BubbleConstructor from both its display
 * method and its launcher method.
 */
using UnityEngine;

public class BubbleClear : BubbleController {

    // Constructor for data
    public BubbleClear(int index, BubbleInfo data) :
          base(index, data) {
    }
	public BubbleClear(BubbleInfo data) : base(data)
	{
	}
	
	// Show bubble in game
	public override void ShowBubble(Vector3 startPosition) {
        BubbleConstructor(startPosition, "Clear");
	}
    public override void CreateBubble() {
        // Unlike ShowBubble, this ignores positions, builds at the origin and adds "forLauncher".
        BubbleConstructor(new Vector3(0, 0, 0), "Clear", "forLauncher");
    }

    public void TestBubbleClean() {
    }
}
