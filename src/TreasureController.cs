using UnityEngine;

/// <summary>
/// A treasure chest on the map. It opens once, after its level is completed, and pays its coins;
/// an opened chest is remembered under the key "pick_treasure_&lt;ID&gt;".
/// </summary>
public class TreasureController : MonoBehaviour {

	public int ID;

	public SpriteRenderer chest;
	public Sprite closeSprite;
	public Sprite openSprite;
	/// <summary>
	/// Plays the chest's idle animation while it is the next one to open.
	/// </summary>
	public Animator animator;

	private int needLevel;

	public bool IsClose {
		get { return PlayerPrefs.GetInt("pick_treasure_" + ID, 0) == 0; }
	}

	public void SetLevel (int level) {
		needLevel = level;
	}

	/// <summary>
	/// levels is the number of completed levels: a closed chest out of reach is grey.
	/// </summary>
	public void CheckState (int levels) {
		animator.enabled = false;
		if (IsClose) {
			chest.sprite = closeSprite;
			if (levels < needLevel)
				DisplayUtils.DesaturateSprite(chest);
			else
				DisplayUtils.CancelDesaturateSprite(chest);
		} else {
			chest.sprite = openSprite;
			DisplayUtils.CancelDesaturateSprite(chest);
		}
	}

	/// <summary>
	/// Marks the chest as the next one to open.
	/// </summary>
	public void ActivateBox () {
		animator.enabled = true;
	}

	/// <summary>
	/// Opens the chest, pays its coins and shows the treasure window.
	/// </summary>
	public void ShowOpen () {
		PlayerPrefs.SetInt("pick_treasure_" + ID, 1);
		int coins = TreasureWindow.Instance.GetTreasureCoins(ID);
		Main.user.coins += coins;
		SoundCollection.PlaySound(SoundEffects.OPEN_CHEST);
		CheckState(Main.user.levelsHistory.Count);
		TreasureWindow.Instance.tf_count.text = coins.ToString();
		TreasureWindow.Instance.InitInfo();
	}
}
