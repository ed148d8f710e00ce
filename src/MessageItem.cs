/*
 * Shows one incoming message row and applies its reward when the player accepts it. The integer
 * type chooses the icon, the description and the button label. Start builds the description, and
 * UpdateLocalization writes it and the label, also when the language changes. onAccepted reports
 * the acceptance to the server, grants the reward locally, saves, and asks the shared Messages
 * list to remove this row.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System;

public class MessageItem : MonoBehaviour {
	
	public int type;
	
	public int id;
	public int item;
	public string sid;
	
	public Button buttonAccept;
	public Text tf_buttonAccept;
	public Text tf_nameUser;

	public Image iconLevels;
	public Image iconLife;
	public Image iconGift;
	public Image iconCoins;
	
	public Image icon;
	public Text tf_description;
	public RectTransform rect;
	private string description;

	public MessageEntity entity;
	
	/// <summary>
	/// Awake runs before Start, so description is still unset here; the real text is written once
	/// Start calls UpdateLocalization again.
	/// </summary>
	private void Awake () {
		buttonAccept.onClick.AddListener(onAccepted);
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}


	void onValueChanged (bool isOn) {
		Messages.Instance.nChecked += isOn ? 1 : -1;
		Messages.Instance.buttonAcceptAll.interactable = Messages.Instance.nChecked > 0;
	}
	
	public void onAccepted () {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        
        ServerAPI.AcceptGift(ServerData.test,id);
        
		// A type 2 message adds a life only when item is 0; type 3 adds entity.value coins, and
		// type 4 adds one booster.
		if (type == 2 && item == 0) {
			Main.user.lives++;
            EventAnalysis.flurryController.SimpleEvent(EventAnalysis._Ask_life_send);

		}
		if (type == 3) {
			Main.user.coins += entity.value;
		}
		if (type == 4)
		{
			BoosterFullPointer.instance.count++;
			BoosterFullPointer.instance.UpdateCount();
		}
		// The save happens before the row is destroyed, so the granted reward is stored even
		// though the row disappears.
		LocalStorage.Save(false);
		Messages.Instance.destroyItem(this);
	}

	/// <summary>
	/// Types 1 and 5 get the send label, and types 2, 3 and 4 get the accept label. Any other type
	/// keeps its current label.
	/// </summary>
	public void UpdateLocalization () {
		tf_description.text = description;

		if (type == 5) {
			tf_buttonAccept.text = Localization.t("popup_messages_button_send");
		} else if (type == 2) {
			tf_buttonAccept.text = Localization.t("popup_messages_button_accept");
		} else if (type == 1) {
			tf_buttonAccept.text = Localization.t("popup_messages_button_send");
		} else if (type == 4 || type == 3) {
			tf_buttonAccept.text = Localization.t("popup_messages_button_accept");
		}
	}

	public void InitInfo () {
	}
	public void Start()
	{
		if (type == 2) {
			iconLife.gameObject.SetActive(true);
			description = Localization.t("messages_description_send_life");
		}else if (type == 5) {
			iconLife.gameObject.SetActive(true);
			description = Localization.t("messages_description_ask_life");
		}else if (type == 1) {
			iconLevels.gameObject.SetActive(true);
			description = Localization.t("messages_description_ask_episode");
		}
		else if (type == 3) {
			iconCoins.gameObject.SetActive(true);
			// The coin and boost texts take the sender's last name from the Facebook entity found
			// by entity.sid.
			description = Localization.t("messages_description_extra_coins", entity.value.ToString(), FacebookInterface.Instance.GetEntityById(entity.sid).LastName);
		}
		else if (type == 4) {
			iconGift.gameObject.SetActive(true);
			description = Localization.t("messages_description_extra_boost",FacebookInterface.Instance.GetEntityById(entity.sid).LastName);
		}
		UpdateLocalization();
	}

}
