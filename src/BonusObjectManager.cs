using UnityEngine;

/// <summary>
/// Marks a bonus pickup made by BonusesObjectsController: its type (1 to 3, higher is better) and
/// its container place (1 to 10).
/// </summary>
public class BonusObjectManager : MonoBehaviour
{
	public int place;
	public int type;

	/// <summary>
	/// Takes the pickup off its place (a bee's snake hit it): the controller forgets it and the
	/// object goes with the bonus effect.
	/// </summary>
	public void Delete() {
		BonusesObjectsController controller = BonusesObjectsController.Instance;
		GameObject bonusGO;
		if (controller.currentBonuses.TryGetValue(place, out bonusGO) && bonusGO == gameObject) {
			controller.currentBonuses.Remove(place);
		}
		controller.DestroyBonus(gameObject);
	}
}
