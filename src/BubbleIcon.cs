/*
 * A clickable bubble-colour icon: Init picks the Booster.mainTexture sprite named "color" plus the
 * number (color 3 matches "color3"), and a click, only while play and pointer display are allowed,
 * sends that colour and sprite to BubbleHelp.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleIcon : MonoBehaviour {

	public Image BubbleImage;
	public int BubbleColor;
	public Button mainButton;

    void Awake() {
		mainButton.onClick.AddListener (ClickButton);
    }


	public void Init(int color){
		this.BubbleColor = color;

		
		foreach (Sprite s  in Booster.mainTexture) {
			if (s.name == "color"+color) {
				BubbleImage.sprite = s;
				break;
			}
		}
	}

	void ClickButton(){
		if (!LevelManager.Instance.allowPlay || !PointerController.Instance.allowShow)
			return;

		BubbleHelp.Instance.InitInfo (BubbleColor, BubbleImage.sprite);
	}
		
}
