using UnityEngine;
using System;

/// <summary>
/// Spawns the field's effect pop-ups (score, bonus, infection, bomb blast, greetings, fireworks).
/// Every effect is a copy of the ScoreEffects prefab, named after its AnimationType; a score pop-up
/// removes itself when its PlayEffect ends, the others are removed after EFFECT_TIME seconds.
/// </summary>
public static class AnimationManager
{
	private const float EFFECT_TIME = 1f;

	public static GameObject ShowAnimation(AnimationType type, Vector3 position) {
		GameObject prefab = Resources.Load<GameObject>("Prefabs/ScoreEffects");
		GameObject effect = (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
		effect.name = type.ToString();

		if (type != AnimationType.SHOW_SCORE) {
			Action remove = delegate() {
				if (effect != null) {
					UnityEngine.Object.Destroy(effect);
				}
			};
			SimpleTimer.SetTimeout(remove, EFFECT_TIME);
		}
		return effect;
	}
}
