/*
 * Lazily created friends leaderboard for the current level. Instance loads the prefab, parents it
 * to the Canvas and runs Initialize, which hooks the buttons and Facebook and localization events
 * and starts hidden. InitInfo records the dialog and level, then either builds the list when
 * logged on or shows the connect button. InitializeOpponents rebuilds rows from the player's own
 * score and from server friends, sorts them by score descending and stacks them vertically.
 * SendAll sends lives to listed friends and records the UTC day of year so the button stays hidden
 * that day.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class HighScores : MonoBehaviour {

	private static HighScores _instance;

	public Image popupBG;
	public Button buttonConnect;
	public Button buttonSendAll;
	public Text tf_buttonSend;
	public Text tf_hint;
	public Text tf_title;
	public Text tf_buttonConnect;
	public Image scrollContainer;
	public Image itemsContainer;
	public GameObject opponentItem;
	
	//init params
	private int level;
	private Vector2 parentsSize;
	private Vector2 parentsPosition;
	private Vector2 catSize;

	public int width;
	public Dialog currentDialog = null;

	//list
	private List<OpponentItem> opponents = new List<OpponentItem>();
	
	/// <summary>
	/// The first access builds the panel; SetInstance and Initialize both store it in _instance, so
	/// later accesses return the same object.
	/// </summary>
	public static HighScores Instance {
		get {
			if (_instance == null) {
				SetInstance (out _instance);
			}
			return _instance;
		}
	}

	public void Initialize () {
		_instance = this;

		buttonConnect.onClick.AddListener(Connect);

		buttonSendAll.onClick.AddListener(SendAll);
		width = (int)popupBG.rectTransform.sizeDelta.x;
		
		FacebookController.onConnectSuccess += onConnectSuccess; 
		
		
		GameEvents.OnLocanizationChanged += UpdateLocalization;

		UpdateLocalization ();
		
		gameObject.SetActive(false);
		// numberDaySendHelp holds the UTC day of year of the last send, and only the day number is
		// compared, not the year.
		if (Main.user.numberDaySendHelp == System.DateTime.UtcNow.DayOfYear)
			buttonSendAll.gameObject.SetActive(false);

	}
	
	protected static void SetInstance(out HighScores _instance)
	{
		// The prefab path comes from the type name, so it is "Prefabs/HighScores", and a
		// GameObject named Canvas must exist.
		_instance = Instantiate(((GameObject)Resources.Load("Prefabs/" + typeof(HighScores).Name)).GetComponent<HighScores>());
		_instance.transform.SetParent(GameObject.Find("Canvas").transform);
		_instance.Initialize();


	}
	
	
	public void UpdateLocalization () {	
		tf_hint.text = Localization.t("hint_high_score");
		tf_title.text = Localization.t("title_top_friends");
		tf_buttonSend.text = Localization.t("button_send_all");
		tf_buttonConnect.text = Localization.t("button_connect");
	}
	
	private void SendAll () {
		if (Application.internetReachability != NetworkReachability.NotReachable) 
		{
			SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
			// Only opponents with a non-empty sid are collected. Sids a and b give sid_tags "a,b"
			// for Facebook and the server body {"list":["a","b"]}.
			var sid_correct = "";
			var sid_tags = "";
			foreach (var item in this.opponents)
			{
				var sid = item.GetSid();
				if(sid != string.Empty)
				{
					sid_tags += sid + ",";
					sid_correct += "\"" + sid + "\",";
				}
			}
			// Trimming drops the trailing comma left by the loop; with no sids both strings stay
			// empty.
			sid_tags = sid_tags.Trim(new char[]{','});
			sid_correct = sid_correct.Trim(new char[]{','});
			ServerAPI.SendNotified(ServerData.test, "{\"list\":[" + sid_correct + "]}", 2);
			FacebookInterface.Instance.SendNotifications(sid_tags);
			// onSendedLive runs before the day is recorded and saved; the button is then hidden
			// regardless of its result.
			onSendedLive();
		
			Main.user.numberDaySendHelp = System.DateTime.UtcNow.DayOfYear;
			LocalStorage.Save(false);
			buttonSendAll.gameObject.SetActive(false);
		} else {
			Alert.Instance.ShowMessage (Localization.t("no_internet"));	
		}
	}
	
	private void Connect () {
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		EventAnalysis.facebookController.currentPlace = "leaderboard";
		EventAnalysis.flurryController.Events(EventAnalysis._FBConnect_Click, "level", (Main.user.levelsHistory.Count + 1).ToString(),"place", "leaderboard");				
		FacebookInterface.Instance.Login();
	}
	public void setCenterPos()
	{
		// Only runs once InitInfo has supplied a dialog. The panel is moved to the world origin,
		// then its anchored position is zeroed.
		if(currentDialog != null) 
		{
			RectTransform dialogRect = currentDialog.transform.FindChild("Main/popupBG").GetComponent<RectTransform>();
			transform.position = new Vector3(0,0,0);
			RectTransform rect = GetComponent<RectTransform>() ;
			rect.anchoredPosition = Vector3.zero;
		}
	}
	public void setScale()
	{
		RectTransform rect = gameObject.GetComponent<RectTransform>();
		rect.localScale = new Vector3 (1,1,1);
	}
	
	public void onConnectSuccess () {
		// level stays 0 until InitInfo runs, so a Facebook connect before that does not build the
		// list.
		if (level != 0) { InitializeOpponents(); }
	}
	/// <summary>
	/// Disables Send All once no listed row still shows an active heart button; any active heart
	/// leaves it as it is.
	/// </summary>
	public void onSendedLive()
	{
		foreach (var item in opponents)
		{
			if(item.buttonOpponentHeart.IsActive()) return;
		}
		buttonSendAll.interactable = false;
	}
	private void addMe() {
		OpponentItem item = ((GameObject)Instantiate(opponentItem.gameObject, opponentItem.transform.position, opponentItem.transform.rotation)).GetComponent<OpponentItem>();
		item.transform.parent = itemsContainer.transform; 
		item.transform.localScale = opponentItem.transform.localScale;
		
		// level is 1-based, so levelsHistory[level - 1] is the player's score for it; the caller
		// checks Count >= level first.
		item.score = Main.user.levelsHistory[level - 1];
		item.tf_opponentScore.text = item.score.ToString();
		FacebookInterface.Instance.LoadImage (FacebookInterface.Instance.myself, item.icon);
		item.tf_opponentName.text = FacebookInterface.Instance.myself.FirstName;
		item.buttonOpponentHeart.gameObject.SetActive(false);
		opponents.Add(item);
	}
	
	private void InitializeOpponents () {
		// Destroy is deferred to the end of the frame, so old rows stay children briefly while new
		// ones are added. The cleared list no longer references them.
		opponents.Clear();
		buttonConnect.gameObject.SetActive(false);
		tf_title.gameObject.SetActive(true);
		tf_hint.gameObject.SetActive(false);
		itemsContainer.gameObject.SetActive(true);
		
		int sendday = Main.user.numberDaySendHelp;
		System.DateTime today = System.DateTime.UtcNow;
		if(sendday != today.DayOfYear)
		{
			buttonSendAll.gameObject.SetActive(true);	
		}
		foreach (Transform child in itemsContainer.gameObject.transform) {
			Destroy(child.gameObject);
		}

		if (Main.user.levelsHistory.Count >= level) {
			addMe();
		}
		
		//friends only
		bool isSendedEnabled = false;
		// Each server entity must have at least level entries in levelsHistory, since its score is
		// read at index level - 1.
		foreach (ServerEntity playerData in ServerData.GetEntitiesByLevelOver(level)) {
			OpponentItem item = ((GameObject)Instantiate(opponentItem.gameObject, opponentItem.transform.position, opponentItem.transform.rotation)).GetComponent<OpponentItem>();
			item.transform.parent = itemsContainer.transform; 
			item.transform.localScale = opponentItem.transform.localScale;
			
			item.id = playerData.sid;
			item.score = playerData.levelsHistory[level - 1].scores;
			item.tf_opponentScore.text = item.score.ToString();
			FacebookEntity entity = FacebookInterface.Instance.GetEntityById(playerData.sid); 
			// Friends the Facebook side does not know are not added to opponents, so they are not
			// placed or numbered: their rows are destroyed.
			if (entity != null) {
				FacebookInterface.Instance.LoadImage (playerData.sid, item.icon);
				item.tf_opponentName.text = entity.FirstName;
				// The heart shows for friends not yet sent a life. isSendedEnabled becomes true if
				// any such friend is listed.
				item.buttonOpponentHeart.gameObject.SetActive(!playerData.sended.life);
				isSendedEnabled |= !playerData.sended.life;
				opponents.Add(item);
			} else {
				Destroy(item.gameObject);
			}
		}
		
		buttonSendAll.interactable = isSendedEnabled;
		// Descending by score because y is compared with x: scores 300, 500, 100 become 500, 300,
		// 100.
		opponents.Sort(delegate(OpponentItem x, OpponentItem y) {
			return y.score.CompareTo(x.score);
		});
		ShowOpponents();
	}
	
	private void ShowOpponents () {
	    int index = 0;
	    foreach (OpponentItem item in opponents) {
			// Rows go at y 0, -70, -140 and are numbered 1, 2, 3. The height is set before index
			// increments, so three rows end at 2 * 70 + 100 = 240. An empty list leaves the size
			// unchanged.
			itemsContainer.rectTransform.sizeDelta = new Vector2(416f, index * 70 + 100);
			item.rect.anchoredPosition = new Vector2( 0f, -index * 70 );
	        item.tf_place.text = (++index).ToString();
	    }
	}
	
	public void InitInfo (Dialog  currentDialog, Vector2 parentsPosition, Vector2 parentsSize, Vector2 catSize) {
		this.currentDialog = currentDialog;
		level = Level.Instance.current.id;

		UpdatePosition(parentsPosition, parentsSize, catSize);
		// Logged out: the list and Send All are hidden and only the connect button is shown.
		if (Main.user.isLoggedOn) {
			InitializeOpponents();
		} else {
			itemsContainer.gameObject.SetActive(false);
			buttonConnect.gameObject.SetActive(true);
			tf_title.gameObject.SetActive(false);
			buttonSendAll.gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Stores the parent and cat sizes in fields, then resets scale to 1 and recentres.
	/// </summary>
	public void UpdatePosition (Vector2 parentsPosition, Vector2 parentsSize, Vector2 catSize) {
		this.parentsSize = parentsSize;
		this.parentsPosition = parentsPosition; 
		this.catSize = catSize; 
		setScale();
		setCenterPos();
	}
	
	public void InitInfo () {
		gameObject.SetActive(true);
	}
	
	public void HideThis () {
		gameObject.SetActive(false);
	}
	
	public void Display (bool visible) {
		gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// Removes the Connect listener and both event subscriptions; the GameObject itself is not
	/// destroyed here.
	/// </summary>
	public void DestroyDialog () {
		buttonConnect.onClick.RemoveListener(Connect);
		
		FacebookController.onConnectSuccess -= onConnectSuccess; 
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
	}
	
}
