// What the friends' part of the game needs of the scene and its prefabs: the connect buttons hold
// their captions (so a hidden button hides its text too), the ask dialog's two lists, and the unlock
// dialog's avatar slots.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void SetUpFriends(GameObject canvas, GameObject level)
	{
		Welcome welcome = canvas.transform.Find("Welcome").GetComponent<Welcome>();
		welcome.btnFBHoriz = Make("btnFBHoriz", welcome.transform).AddComponent<Button>();
		welcome.tf_btnFBHoriz = Make("tf_btnFBHoriz", welcome.btnFBHoriz.transform).AddComponent<Text>();

		HighScores scores = Resources.Load<GameObject>("Prefabs/HighScores").GetComponent<HighScores>();
		scores.buttonConnect = Make("buttonConnect", scores.transform).AddComponent<Button>();
		scores.tf_buttonConnect = Make("tf_buttonConnect", scores.buttonConnect.transform).AddComponent<Text>();
		scores.buttonSendAll = Make("buttonSendAll", scores.transform).AddComponent<Button>();
		scores.tf_buttonSend = Make("tf_buttonSend", scores.buttonSendAll.transform).AddComponent<Text>();
		// A row's friend id is serialized empty (the player's own row keeps it so).
		scores.opponentItem = Make("opponentItem", scores.transform);
		scores.opponentItem.AddComponent<OpponentItem>().id = string.Empty;
		// The upright board alike.
		HighScoresVertical upright = Resources.Load<GameObject>("Prefabs/HighScoresVertical").GetComponent<HighScoresVertical>();
		upright.buttonConnectIdle = Make("buttonConnectIdle", upright.transform).AddComponent<Button>();
		upright.tf_buttonConnect = Make("tf_buttonConnect", upright.buttonConnectIdle.transform).AddComponent<Text>();
		upright.buttonSendAll = Make("buttonSendAll", upright.transform).AddComponent<Button>();
		upright.tf_buttonSend = Make("tf_buttonSend", upright.buttonSendAll.transform).AddComponent<Text>();
		// Its "send all" is hidden until a sign-in lists the friends (landscape's board hides its own).
		upright.buttonSendAll.gameObject.SetActive(false);
		upright.opponentItem = Make("opponentItem", upright.transform);
		upright.opponentItem.AddComponent<OpponentItem>().id = string.Empty;

		// The ask dialog's two lists sit in their own panels: asking shows the friends who play,
		// inviting the others.
		AskForHelp ask = Resources.Load<GameObject>("Prefabs/AskForHelp").GetComponent<AskForHelp>();
		ask.itemFriend = Make("itemFriend", ask.transform);
		ask.itemsContainer = Make("itemsContainer", ask.itemFriend.transform).AddComponent<Image>();
		ask.itemInvite = Make("itemInvite", ask.transform);
		ask.itemsContainerInvite = Make("itemsContainerInvite", ask.itemInvite.transform).AddComponent<Image>();
		// "Select all" is a toggle only (a click on a blank object would find a button on it).
		GameObject checkAll = new GameObject("buttonCheckAll");
		checkAll.transform.SetParent(ask.transform, false);
		ask.buttonCheckAll = checkAll.AddComponent<Toggle>();

		UnlockMoreLevelsAskFriends locker = Resources.Load<GameObject>("Prefabs/UnlockMoreLevelsAskFriends").GetComponent<UnlockMoreLevelsAskFriends>();
		for (int i = 0; i < locker.avatars.Length; i++)
			locker.avatars[i] = locker.transform.Find("Main/avatar" + (i + 1) + "/icon").GetComponent<Image>();
	}
}
