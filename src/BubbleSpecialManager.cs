/*
 * Builds the visuals for a special bubble on Start. It reads the special kind from its
 * BubbleManager's controller data and instantiates the matching GBB.BaseFieldObject prefab as a
 * child. It then stores that prefab's BaseBubble in the controller, initialises it and sets its
 * colour. A light ball also gets a LightManager and a collider. A lock bubble is marked locked,
 * records its line with GameAreaPlay and gets a chain object. The bubble is then scaled to
 * GBB.bubbleSize and any pending init callback runs once.
 */
using UnityEngine;

public class BubbleSpecialManager : MonoBehaviour {

    public GameObject bubbleCover;
    public GameObject bubbleSpecialSymbol;
    public Transform mainTransform;

    void Start () {
        mainTransform = transform;
        BubbleManager bubbleManager = mainTransform.GetComponent<BubbleManager> ();
        BubbleController bubbleController = bubbleManager.bubbleController;
        // The special kind serves both as the manager's type number and as the index into
        // GBB.BaseFieldObject below.
        bubbleManager.type = (int)bubbleController.bubbleData.bubbleSpecial;

        bubbleCover = Instantiate (GBB.BaseFieldObject [(int)bubbleController.bubbleData.bubbleSpecial],
                     mainTransform.position, mainTransform.rotation) as GameObject;
        bubbleCover.transform.parent = mainTransform;
        // baseBubble must be assigned before Init and SetColor, and the lock branch below reads it
        // back as a LockBubble.
        bubbleController.baseBubble = bubbleCover.GetComponent<BaseBubble> ();
        bubbleController.baseBubble.Init (bubbleManager);
        bubbleController.baseBubble.SetColor (bubbleController.bubbleData.color);

        if (bubbleController.bubbleData.bubbleSpecial == BubbleSpec.LIGHTBALL) {
            gameObject.AddComponent<LightManager> ();
            bubbleManager.bubbleController.AddCollider ();
        }

        if (bubbleController.bubbleData.bubbleSpecial == BubbleSpec.LOCK) {
            LockBubble locker = bubbleController.baseBubble as LockBubble;
            bubbleController.bubbleData.bubbleState = BubbleState.locks;
            // The line is taken from the bubble's slot index through
            // BubbleController.GetIndexPosition.
            GameAreaPlay.Instance.lockLine.Add (BubbleController.GetIndexPosition (bubbleController.index) ["line"]);
            // The chain sits at x 0 at this bubble's height, is doubled in scale, and is parented
            // to the play area's bubble transform rather than to this bubble.
            Vector3 pos = new Vector3 (0f, mainTransform.position.y, mainTransform.position.z);
            Transform lockTransform = (Instantiate (GBB.BaseFieldObject [(int)BubbleSpec.PARTCHAIN], pos, mainTransform.rotation) as GameObject).transform;
            lockTransform.localScale = new Vector3 (2f, 2f, 1f);
            locker.ActivateLock (lockTransform);
            lockTransform.parent = GameAreaPlay.Instance.bubblesAreaTransform;
        }

        // Scaling happens after the cover is parented, so the cover scales with the bubble.
        mainTransform.localScale = new Vector3 (GBB.bubbleSize, GBB.bubbleSize, GBB.bubbleSize);

        // The callback is cleared after running, so it fires only once for this data.
        if (bubbleController.bubbleData.initCallback != null) {
            bubbleController.bubbleData.initCallback ();
            bubbleController.bubbleData.initCallback = null;
        }
    }

    void OnDisable () {
    }

    public void StartBombEffect () {
        WDebug.LogError ("Add new BombEffect");
        // The path looks for a child named bomb(Clone) and then its spark effect. If it is
        // missing, only an error is logged.
        Transform bombEffectTransform = transform.FindChild ("bomb(Clone)/CFXM2_Sparks_Star_for_bomb");
        if (bombEffectTransform != null) {
            bombEffectTransform.gameObject.SetActive (true);
        } else {
            WDebug.LogError ("[" + gameObject.name + "].[BubbleSpecialManager.cs] -> StartBombEffect: Cannot find bomb effect in children");
        }
    }
}
