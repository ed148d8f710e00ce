/*
 * Turns a bubble into a falling physics body. Init must run first: it gives the bubble a dynamic
 * Rigidbody2D with a random sideways impulse, an upward push and spin. Update then times how long
 * the bubble stays above height 6 and blows it after 4.5 seconds there.
 */
using UnityEngine;

public class BubbleFreeManager : MonoBehaviour {
    private float timeInAir;

    private Transform mainTransform;

    private BaseBubble _bubbleManager;

    public void Init(BubbleManager bubbleManager, BubbleSpecialManager bsm = null) {
        mainTransform = bubbleManager.bubbleController.bubbleGO;
        base.gameObject.layer = 10;
        _bubbleManager = bubbleManager.bubbleController.baseBubble;
        // A nonzero start time marks the timer as running.
        timeInAir = Time.time;
        Rigidbody2D body = mainTransform.gameObject.GetComponent<Rigidbody2D>();
        if (body == null) {
            body = mainTransform.gameObject.AddComponent<Rigidbody2D>();
        }
        if (body != null) {
            body.isKinematic = false;
            body.mass = GameConfig.MASS;
            body.gravityScale = GameConfig.GRAVITY;
            float sideForce = 0f;
            // Range(0, 10) yields 0 to 9, so values 6 to 9, four in ten, push right.
            if (Random.Range(0, 10) > 5) {
                sideForce = 3f;
            } else {
                sideForce = -3f;
            }
            body.AddForce(new Vector2(sideForce, 6f), ForceMode2D.Impulse);
            body.AddTorque(10f);
        }
    }

    private void Update() {
        if (timeInAir > 0f) {
            if (mainTransform.position.y < 6f) {
                timeInAir = 0f;
            } else if (Time.time - timeInAir > 4.5f) {
                _bubbleManager.Blow();
                timeInAir = 0f;
            }
        }
        if (timeInAir == 0f && transform.position.y > 6f) {
            timeInAir = Time.time;
        }
    }
}
