using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bank's "bought" notice: shows the picture of the pack just bought until it is closed.
/// </summary>
public class CoinsBought : MonoBehaviour {

	public Image icon;
	public Button buttonContinue;

	void Awake () {
		buttonContinue.onClick.AddListener(Hide);
	}

	public void Show (Sprite sprite) {
		icon.sprite = sprite;
		gameObject.SetActive(true);
		SoundCollection.PlaySound(SoundEffects.SOUND_BUY);
	}

	public void Hide () {
		gameObject.SetActive(false);
	}
}
