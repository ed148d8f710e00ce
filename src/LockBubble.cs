/*
 * Locked bubble with a chain and a tinted lock icon: ActivateLock must supply the chain before
 * Unlock fades it out and starts the unlock animation, and FinishUnlock then removes both chain
 * and lock.
 */
using UnityEngine;
using System.Collections;

public class LockBubble : BaseBubble
{
	private Transform chain;//for chain
	public GameObject i_lock;//for lock
	private bool unlock;
	public override void SetColor(int color)
	{
		base.SetColor (color);
        // Codes 2 to 6 each get a lock tint; any other code keeps the current tint.
        switch (color) {
            case 2:     i_lock.GetComponent<SpriteRenderer>().color = Color.green;
                break;
            case 3:     i_lock.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 1f);
                break;
            case 4:     i_lock.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 1f);
                break;
            case 5:     i_lock.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 0.3f);
                break;
            case 6:     i_lock.GetComponent<SpriteRenderer>().color = Color.red;
                break;
        }
	}
	public override void Blow()
	{
		_bubbleManager.bubbleController.DestroyBubble(false);

		DestroyBubble();
	}
	public void Unlock()
	{
		SoundCollection.PlaySound(SoundEffects.BALL_LOCK);

		StartCoroutine(HideChain());

		animator.enabled = true;
	}
	IEnumerator HideChain()
	{
		var srAr = chain.GetComponentsInChildren<SpriteRenderer>();

        // One alpha, taken from the first renderer, is applied to all of them; at 1.3 per second,
        // alpha 1 fades out in about 0.77 seconds unless FinishUnlock sets the flag first.
        var c = srAr[0].color;
		while(!unlock)
		{
			if (c.a <= 0) break;

			c.a -= Time.deltaTime*1.3f;
			foreach(var spriteRenders in srAr)
				spriteRenders.color = c;

			yield return null;
		}
	}

	public void FinishUnlock()
	{
		unlock = true;
		animator.enabled = false;

        Destroy(chain.gameObject);
        i_lock.SetActive(false);
	}
	public void ActivateLock(Transform go)
	{
		chain = go;
	}
}
