/*
 * Animated light bubble that plays a sound and is destroyed when blown.
 */
using UnityEngine;

public class LightBubble : BaseBubble {
	protected override void Awake ()
	{
		base.Awake();
		animator.enabled = true;
		animator.Play("LightBall");
	}
    
	public override void SetColor (int color)
	{
	}
	public override void Blow()
	{
		_bubbleManager.bubbleController.DestroyBubble(false);
		SoundCollection.PlaySound(SoundEffects.LIGHT_APPLIED);
		DestroyBubble();
	}

	/// <summary>
	/// Any object it hits that carries a BubbleManager is blown too; other colliders are ignored.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision)
	{
		BubbleManager bubbleManager = collision.gameObject.GetComponent<BubbleManager>();
		
		if(bubbleManager == null)
		    return;
		bubbleManager.bubbleController.baseBubble.Blow();
	}
}
