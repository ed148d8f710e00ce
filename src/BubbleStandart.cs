using UnityEngine;


// Standart base bubble
public class BubbleStandart : BubbleController {

	// Constructor for data
	public BubbleStandart(int index, BubbleInfo data) :
          base(index, data) {
	}
	public BubbleStandart(BubbleInfo data) : base(data)
    {
	}

    // Show bubble in game
	public override void ShowBubble(Vector3 startPosition)
	{
        BubbleConstructor(startPosition, "Standart");
    }
    public override void CreateBubble() {
        // Launcher variant is placed at the origin rather than a field position, flagged with
        // "forLauncher".
        BubbleConstructor(new Vector3(0,0,0), "Standart", "forLauncher");
    }

}
