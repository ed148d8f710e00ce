/*
 * Drives a bomb bubble's visuals: counter text stays hidden until Activate, and UnActivate stops
 * the second animator, hides wings and counter and resets the sprite; blowing destroys the
 * controller's bubble and itself.
 */
using UnityEngine;

public class BombBubble : BaseBubble {
    public TextMesh text_Counter;

    private MeshRenderer meshrender;

    private Animator secondAnimator;

    public GameObject wingsGO;

    public BombBubble() {
    }

    protected override void Awake() {
        base.Awake();
        this.meshrender = this.text_Counter.GetComponent<MeshRenderer>();
        this.meshrender.enabled = false;
        this.secondAnimator = this.mainTransfrom.GetComponent<Animator>();
    }

    public override void SetColor(int color) {
        // Sprites are offset by one, so color 0 shows icons[1].
        this.spriteRenderer.sprite = this.icons[color + 1];
    }

    public void Activate() {
        this.meshrender.enabled = true;
    }

    public void UnActivate() {
        this.secondAnimator.enabled = false;
        this.wingsGO.SetActive(false);
        this.meshrender.enabled = false;
        this.SetColor(0);
    }

    public override void SetCounter(int count) {
        this.text_Counter.text = count.ToString();
        // At zero the counter object is deactivated, and later counts do not reactivate it.
        if (count == 0) {
            this.text_Counter.gameObject.SetActive(false);
        }
    }

    public override void Blow() {
        _bubbleManager.bubbleController.DestroyBubble(false);
        this.DestroyBubble();
    }
}
