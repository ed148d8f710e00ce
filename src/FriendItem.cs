/*
 * A friend row in the ask-for-help list: Awake finds the avatar icon, the toggle and the name text
 * by child path, and each toggle change raises or lowers AskForHelp's checked count before asking
 * it to refresh its interactable state.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour {

	public Image icon;

	public Toggle togglePlusIdle;

	public Text tf_lastName;

	public RectTransform rect;

    public string id;

	public bool isActive = true;

	void Awake() {
		icon = transform.FindChild("avatar").transform.FindChild("mask").transform.FindChild("icon").GetComponent<Image>();
		togglePlusIdle = transform.FindChild("buttonPlusIdle").GetComponent<Toggle>();
		tf_lastName = transform.FindChild("tf_positionName").GetComponent<Text>();
        togglePlusIdle.onValueChanged.AddListener(PlusChanged);
        rect = GetComponent<RectTransform>();
	}

	void PlusChanged(bool isOn) {
		if (isOn) {
			AskForHelp.Instance.nChecked ++;
		} else {
			AskForHelp.Instance.nChecked --;
		}
		AskForHelp.Instance.UpdateInteractable ();
	}

	void Update() {
	}

    internal void Initialize()
    {
        
    }
}
