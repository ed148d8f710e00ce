/*
 * Plays a barrier sound on each collision; on the 13th it lowers BoosterAddBlocker.CountBlockers
 * and destroys itself.
 */
using UnityEngine;

public class TrickAmuletManager : MonoBehaviour {
	int currentcount = 0;
	int collideCount = 13;

	void OnCollisionEnter2D(Collision2D col)
	{
		currentcount++;
		SoundCollection.PlaySound (SoundEffects.HIT_BARRIER);
		if (currentcount < collideCount)
			return;
		BoosterAddBlocker.CountBlockers--;
		Destroy (gameObject);
	}
}
