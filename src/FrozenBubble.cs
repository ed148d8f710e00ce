/*
 * Shows a bubble as frozen or thawed: while state is 2 it is drawn large from the frozen sprites,
 * otherwise at normal scale from icons; Unfrozen lowers state and redraws.
 */
using UnityEngine;

public class FrozenBubble : BaseBubble {
    public Sprite[] frozen;
    public int state = 2;

    public FrozenBubble() {
    }

    public override void SetColor(int color) {
        this._color = color;
        if (this.state == 2) {
            this.mainTransfrom.localScale = new Vector3(3f, 3f, 1f);
            // Both sprite arrays are indexed from color 2.
            this.spriteRenderer.sprite = this.frozen[color - 2];
        } else {
            this.mainTransfrom.localScale = new Vector3(1.05f, 1.05f, 1f);
            this.spriteRenderer.sprite = this.icons[color - 2];
        }
    }

    public void Unfrozen() {
        this.state--;
        this.SetColor(this._color);
    }

    private void DestroyBubble() {
        Object.Destroy(base.destroyGO.gameObject);
    }
}
