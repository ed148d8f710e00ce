/*
 * Shared base for bubble visuals: it maps a color code to a sprite, greys the sprite out or
 * restores it, and on Blow plays a per-color animation while telling the owning controller to
 * destroy the bubble. Init must run before Blow or DestroyBubble, since both use the manager and
 * target object it stores.
 */
using UnityEngine;

public class BaseBubble : MonoBehaviour
{
    public Sprite[] icons;
    protected SpriteRenderer spriteRenderer;
    protected Animator animator;
    public int _color;
	public Transform mainTransfrom;
	protected Transform destroyGO;
	protected BubbleManager _bubbleManager;

	protected virtual void Awake()
	{
		spriteRenderer = mainTransfrom.GetComponent<SpriteRenderer>();
		animator = GetComponent<Animator>();
		animator.enabled = false;

	}

	public virtual Sprite GetIcon(int color)
	{
		return icons[color];
	}

	public virtual void SetColor(int color)
	{
		_color = color;
		// Color codes start at 2, so color 2 shows icons[0].
		spriteRenderer.sprite = icons[color - 2];
	}

	public virtual void Init(BubbleManager bubbleManager)
	{
		destroyGO = bubbleManager.bubbleController.bubbleGO;
		_bubbleManager = bubbleManager;
	}

	public virtual void DisableBubble()
	{
		if(spriteRenderer != null)
		{
			spriteRenderer.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
	}

	public virtual void ActivateBubble()
	{
		if(spriteRenderer != null)
		{
			spriteRenderer.color = new Color(1, 1, 1, 1);
		}
	}
	
	public virtual void SetCounter(int count)
	{
		return;
	}

	public virtual void Blow()
	{

		animator.enabled = true;
		
		// The clip name is the color minus one, e.g. color 3 plays blow_2.
		animator.Play("blow_" + (_color - 1));

		_bubbleManager.bubbleController.DestroyBubble(false);
		_bubbleManager.bubbleController.collider2d.enabled = false;
	}

	protected virtual void DestroyBubble()
	{
		Destroy(destroyGO.gameObject);
	}
}
