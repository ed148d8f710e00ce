/*
 * Dialog in which a Facebook user who is logged in picks friends to ask for a life, to ask for an
 * episode unlock, or to invite. InitInfo sets the title for the request type and builds the friend
 * items on first use. It then lays out the list that fits the type, ticks its friends and opens
 * the dialog. Without a login it passes the request to AskFriendsNotConnect. Send gathers the
 * ticked active friends of the open list and sends them a Facebook notification and a server
 * notification. It also logs an analytics event with the player's next level and the number of
 * friends asked.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;

public class AskForHelp : Dialog
{

	public Image popupBG;

	public Button buttonSend;
	public Text tf_buttonSend;

	public Toggle buttonCheckAll;
	public Text tf_buttonCheckAll;

	public Text tf_title;

	public Image itemsContainer;
	public Image itemsContainerInvite;
	public GameObject itemFriend;
	public GameObject itemInvite;
	public GameObject friendItem;


	/// <summary>
	/// Items whose id parses as a long. They are shown for life and episode requests.
	/// </summary>
	private List<FriendItem> friends = new List<FriendItem> ();
	private List<string> idFriendsToSend = new List<string> ();
	/// <summary>
	/// Items whose id does not parse as a long. They are shown for invites.
	/// </summary>
	private List<FriendItem> friendInvite = new List<FriendItem> ();

	/// <summary>
	/// Set once the items are built, so later opens reuse the same objects.
	/// </summary>
	private bool initializedFriends = false;

	/// <summary>
	/// The list on screen, set by ShowFriends. Send and ToggleCheckAll work on it, so ShowFriends
	/// has to run before them.
	/// </summary>
	private List<FriendItem> currentOpen;

	private TypeHelp whatAsk;

	/// <summary>
	/// Tick count kept by this class. UpdateInteractable enables Send only while it is not zero.
	/// </summary>
	public int nChecked = 0;

	private static AskForHelp _instance;

	public static AskForHelp Instance
	{
		get
		{
			if (_instance == null)
			{
				SetInstance(out _instance);
			}
			return _instance;
		}
	}

	public override void Awake()
	{
		_instance = this;

		buttonClose = transform.FindChild("Main/buttonClose").GetComponent<Button>();

		tf_title = transform.FindChild("Main/tf_title").GetComponent<Text>();




		buttonSend.onClick.AddListener(Send);
		buttonCheckAll.onValueChanged.AddListener(ToggleCheckAll);
		
		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	void Send()
	{

		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		string idFriends = string.Empty;
		int count = 0;
		// Builds a JSON body such as {"list":["12","34"]} from the ids that parse as a long.
		// idFriends keeps every ticked id, comma separated.
		string listId = "{\"list\":[";
		foreach (FriendItem friend in currentOpen)
		{

			if (friend.togglePlusIdle.isOn && friend.isActive)
			{
				Debug.LogError(friend.id);
				idFriends += friend.id + ",";
				long refer;
				bool isLong = long.TryParse(friend.id, out refer);
				if (isLong)
				{
					listId += "\"" + refer.ToString() + "\",";
				}
				count++;

				// Unticks each friend once it has been collected.
				friend.togglePlusIdle.isOn = false;
			}
		}

		// Trim drops the trailing comma before the JSON is closed. With no ids the body is
		// {"list":[]}.
		listId = listId.Trim(',') + "]}";
		idFriends = idFriends.Trim(',');
		FacebookInterface.Instance.SendNotifications(idFriends);

		idFriendsToSend.Clear();

		
		UpdateInteractable();
	

		// The last argument of SendNotified is 0 for a life request and 1 for an episode request.
		// An invite gets no server notification or analytics event.
		if (whatAsk == TypeHelp.Life)
		{
			ServerAPI.SendNotified(ServerData.test, listId, 0);
			// The reported level is one past the number of history entries, so 12 entries give
			// level 13.
			EventAnalysis.flurryController.Events(EventAnalysis._Ask_life, new string[] { "level", (Main.user.levelsHistory.Count + 1).ToString(), "count", count.ToString() });
		}


		if (whatAsk == TypeHelp.Episode)
		{
			ServerAPI.SendNotified(ServerData.test, listId, 1);
			EventAnalysis.flurryController.Events(EventAnalysis._Ask_unlock, new string[] { "level", (Main.user.levelsHistory.Count + 1).ToString(), "count", count.ToString() });
		}

	}

	/// <summary>
	/// Sets every active friend of the open list to the given state. nChecked becomes the list's
	/// count or 0, and the Send button follows it.
	/// </summary>
	void ToggleCheckAll(bool state)
	{
		foreach (FriendItem friend in currentOpen)
		{
			if (friend.isActive)
				friend.togglePlusIdle.isOn = state;
			nChecked = state ? currentOpen.Count : 0;

			UpdateInteractable();

		}
	}

	public void UpdateLocalization()
	{

		tf_buttonCheckAll.text = Localization.t("button_check_all");
		tf_buttonSend.text = Localization.t("popup_messages_button_send");
	}



	/// <summary>
	/// Clones the friendItem template for each Facebook friend and fills in its name and id. It
	/// then starts loading the picture and files the item under the normal or the invite container,
	/// depending on whether the id parses as a long.
	/// </summary>
	void InitializeFriends()
	{

		foreach (FacebookEntity entity in FacebookInterface.Instance.friends)
		{
			FriendItem item = ((GameObject)Instantiate(friendItem.gameObject, friendItem.transform.position, friendItem.transform.rotation)).GetComponent<FriendItem>();



			item.transform.parent = itemsContainer.transform;
			item.transform.localScale = friendItem.transform.localScale;
			item.tf_lastName.text = entity.LastName;
			item.id = entity.Id;

			FacebookInterface.Instance.LoadImage(item.id, item.icon);
			long refer;
			bool isLong = long.TryParse(entity.Id, out refer);
			if (isLong)
			{
				item.transform.parent = itemsContainer.transform;
				friends.Add(item);
			}
			else
			{
				item.transform.parent = itemsContainerInvite.transform;
				friendInvite.Add(item);
			}
			item.transform.localScale = friendItem.transform.localScale;

		}

		nChecked = friends.Count;
		initializedFriends = true;
	}

	void ShowFriends(TypeHelp liveOrLevel)
	{
		// Active items go into two columns. Index i, starting at 2, is offset from the template by
		// x 25 + 205·(i%2) and y −(30 + 60·(i/2)). The first two items therefore sit 90 below the
		// template at x +25 and +230, and each later row is 60 lower.
		int i = 2;
		RectTransform itemContainerRect = null;
		if (liveOrLevel == TypeHelp.InviteFriend)
		{
			itemContainerRect = itemsContainerInvite.GetComponent<RectTransform>();
			currentOpen = friendInvite;
			itemFriend.SetActive(false);
			itemInvite.SetActive(true);
		}
		else
		{
			itemContainerRect = itemsContainer.GetComponent<RectTransform>();
			currentOpen = friends;
			itemFriend.SetActive(true);
			itemInvite.SetActive(false);
		}
		foreach (FriendItem friend in currentOpen)
		{
			if (friend.isActive)
			{
				// Container height follows the rows in use: (i/2+1)*60+25, which is 205 for the
				// first row and 265 for the second.
				itemContainerRect.sizeDelta = new Vector2(588, (i / 2 + 1) * 60 + 25);
				friend.rect.anchoredPosition = friendItem.GetComponent<RectTransform>().anchoredPosition - new Vector2(-25 + i % 2 * -205, 30 + (i / 2 * 60));
				i++;
			}
			// Inactive items are hidden and take no slot.
			friend.gameObject.SetActive(friend.isActive);
		}
		// Enables Send, in full colour, when the list holds at least one item. An empty list greys
		// it out.
		if (currentOpen.Count < 1)
		{
			buttonSend.interactable = false;
			DisplayUtils.DesaturateImage(buttonSend.GetComponent<Image>());
		}
		else
		{
			buttonSend.interactable = true;
			DisplayUtils.CancelDesaturateImage(buttonSend.GetComponent<Image>());
		}
	}

	public void UpdateInteractable()
	{
		buttonSend.interactable = nChecked == 0 ? false : true;
	}

	public void InitInfo(TypeHelp liveOrLevel)
	{
		// Without a Facebook login the request goes to AskFriendsNotConnect instead of this
		// dialog.
		if (FB.IsLoggedIn)
		{
			
			whatAsk = liveOrLevel;

			switch (whatAsk)
			{
				case TypeHelp.Life: 
					tf_title.text = Localization.t("popup_ask_for_help_title_life");
					break;
				case TypeHelp.Episode: 
					tf_title.text = Localization.t("popup_ask_for_help_title_episode");
					break;
				case TypeHelp.InviteFriend: 
					tf_title.text = Localization.t("popup_ask_for_help_title_invite");
					break;
			}

            if (!initializedFriends)
                InitializeFriends();

            ShowFriends(whatAsk);

            // Runs after ShowFriends so that currentOpen is set. A Toggle raises onValueChanged
            // only when its value changes, so it is turned off first: every open ticks all the
            // friends of the list shown.
            buttonCheckAll.isOn = false;
            buttonCheckAll.isOn = true;

            DialogManager.ShowDialog(this);
        }
        else
        {
            AskFriendsNotConnect.Instance.InitInfo(liveOrLevel);
        }
    }

	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		_instance = null;
		base.DestroyDialog();
	}

}
