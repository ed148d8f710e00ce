/*
 * Pops a bee bubble: unless the current ball is fire, aqua or light, it starts every snake's
 * effect, then destroys itself.
 */
using UnityEngine;

public class BeeBubble : BaseBubble {
    public SnakeManager[] snakes;

    public BeeBubble() {
    }

    public override void Blow() {
        base.Blow();
        // Snakes receive offsets -3, 0, 3, and so on.
        int p = -3;
        if (BubblesEventsController.Instance.CurrentBall != BubbleSpec.FIREBALL && BubblesEventsController.Instance.CurrentBall != BubbleSpec.AQUABALL && BubblesEventsController.Instance.CurrentBall != BubbleSpec.LIGHTBALL) {
            for (int i = 0; i < snakes.Length; ++i) {
                snakes[i].StartEffect(p);
                p += 3;
            }
        }
        this.DestroyBubble();
    }
}
