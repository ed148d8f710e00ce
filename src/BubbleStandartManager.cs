/*
 * Builds the visuals for an ordinary bubble on Start. It instantiates the BASE prefab as a child
 * and stores its BaseBubble in the controller. It then initialises and colours that bubble from
 * the controller's data and scales the bubble to GBB.bubbleSize.
 */
using UnityEngine;

public class BubbleStandartManager : MonoBehaviour {

    GameObject bubbleCover;

    Transform mainTransform;

    void Start () {
        mainTransform = transform;
        BubbleManager bubbleManager = mainTransform.GetComponent<BubbleManager> ();
        BubbleController bubbleController = bubbleManager.bubbleController;
        // Standard bubbles always report type 1, unlike special ones, which report their kind.
        bubbleManager.type = 1;

        bubbleCover = Instantiate (GBB.BaseFieldObject [(int)BubbleSpec.BASE],
                     mainTransform.position, mainTransform.rotation) as GameObject;
        bubbleCover.transform.parent = mainTransform;
        bubbleController.baseBubble = bubbleCover.GetComponent<BaseBubble> ();
        bubbleController.baseBubble.Init (bubbleManager);
        bubbleController.baseBubble.SetColor (bubbleController.bubbleData.color);
        
        mainTransform.localScale = new Vector3 (GBB.bubbleSize, GBB.bubbleSize, GBB.bubbleSize);
    }
}
