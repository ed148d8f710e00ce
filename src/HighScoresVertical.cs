/*
 * Horizontal variant of the friends leaderboard with the same lazy prefab creation and rebuild
 * steps as HighScores. Rows show last names and are laid out left to right. SendAll asks each row
 * to send its own life, then hides this panel's and HighScores' send buttons for the rest of the
 * UTC day. When logged out, InitInfo leaves the list as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class HighScoresVertical : MonoBehaviour {

	private static HighScoresVertical _instance;

	public Image popupBG;
	public Button buttonConnectIdle;
	public Text tf_hint;
	public Button buttonSendAll;
	public Text tf_buttonSend;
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
	
	public static HighScoresVertical Instance {
		get {
			if (_instance == null) {
				SetInstance (out _instance);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Only SetInstance calls this. Send All's visibility is set later by InitializeOpponents, not
	/// here.
	/// </summary>
	void Initialize () {
		_instance = this;

		buttonConnectIdle.onClick.AddListener(Connect);

		buttonSendAll.onClick.AddListener(SendAll);
		width = (int)popupBG.rectTransform.sizeDelta.x;
		
		FacebookController.onConnectSuccess += onConnectSuccess; 
		
		
		GameEvents.OnLocanizationChanged += UpdateLocalization;

		UpdateLocalization ();
		
		gameObject.SetActive(false);

	}
	
	protected static void SetInstance(out HighScoresVertical _instance)
	{
		_instance = Instantiate(((GameObject)Resources.Load("Prefabs/" + typeof(HighScoresVertical).Name)).GetComponent<HighScoresVertical>());
		_instance.transform.SetParent(GameObject.Find("Canvas").transform);
		_instance.Initialize();
	}
	
	
	public void UpdateLocalization () {	
		tf_hint.text = Localization.t("hint_high_score");
		tf_title.text = Localization.t("title_high_score");
		tf_buttonSend.text = Localization.t("button_send_all");
		tf_buttonConnect.text = Localization.t("button_connect");
	}
	
	private void SendAll () {
		if (Application.internetReachability != NetworkReachability.NotReachable) 
		{
			SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
			foreach (var item in this.opponents)
			{
				// Each row sends its own life; no batched server request or Facebook notification
				// is made here.
				item.SendLive();
			}
			
			Main.user.numberDaySendHelp = System.DateTime.UtcNow.DayOfYear;
			LocalStorage.Save(false);
			buttonSendAll.gameObject.SetActive(false);
			// Reading HighScores.Instance creates and initializes that panel if it does not exist
			// yet.
			HighScores.Instance.buttonSendAll.gameObject.SetActive(false);
		} else {
			Alert.Instance.ShowMessage (Localization.t("no_internet"));	
		}
	}
	
	private void Connect () {
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		FacebookInterface.Instance.Login();
	}
	public void setCenterPos()
	{
		if(currentDialog != null) 
		{
			RectTransform dialogRect = currentDialog.transform.FindChild("Main/popupBG").GetComponent<RectTransform>();
			transform.position = new Vector3(0,0,0);
			RectTransform rect = GetComponent<RectTransform>() ;
			// Centres horizontally in the dialog: dialog width 800 and panel width 300 give x =
			// 400 - 150 = 250. y is 5% of dialog height, so 600 gives 30.
			rect.anchoredPosition = new Vector3((dialogRect.sizeDelta.x /2) - (rect.sizeDelta.x / 2), dialogRect.sizeDelta.y * 0.05f,0);
		}
	}
	public void setScale()
	{
		RectTransform rect = gameObject.GetComponent<RectTransform>();
		rect.localScale = new Vector3 (1,1,1);
	}
	
	public void onConnectSuccess () {
		if (level != 0) { InitializeOpponents(); }
	}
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
		
		// The caller checks levelsHistory.Count >= level, so index level - 1 is in range.
		item.score = Main.user.levelsHistory[level - 1];
		item.tf_opponentScore.text = item.score.ToString();
		FacebookInterface.Instance.LoadImage (FacebookInterface.Instance.myself, item.icon);
		item.tf_opponentName.text = FacebookInterface.Instance.myself.LastName;
		item.buttonOpponentHeart.gameObject.SetActive(false);
		opponents.Add(item);
	}
	
	private void InitializeOpponents () {
		buttonConnectIdle.gameObject.SetActive(false);
		tf_title.gameObject.SetActive(true);
		tf_hint.gameObject.SetActive(false);
		
		
		int sendday = Main.user.numberDaySendHelp;
		System.DateTime today = System.DateTime.UtcNow;
		if(sendday != today.DayOfYear)
		{
			buttonSendAll.gameObject.SetActive(true);	
		}
		// Destroy is deferred to the frame's end, so old rows stay children briefly but are no
		// longer in the list.
		opponents.Clear();
		foreach (Transform child in itemsContainer.gameObject.transform) {
			Destroy(child.gameObject);
		}

		if (Main.user.levelsHistory.Count >= level) {
			addMe();
		}
		
		//friends only
		bool isSendedEnabled = false;
		foreach (ServerEntity playerData in ServerData.GetEntitiesByLevelOver(level)) {
			OpponentItem item = ((GameObject)Instantiate(opponentItem.gameObject, opponentItem.transform.position, opponentItem.transform.rotation)).GetComponent<OpponentItem>();
			item.transform.parent = itemsContainer.transform; 
			item.transform.localScale = opponentItem.transform.localScale;
			
			item.id = playerData.sid;
			// Each server entity needs at least level history entries because index level - 1 is
			// read.
			item.score = playerData.levelsHistory[level - 1].scores;
			item.tf_opponentScore.text = item.score.ToString();
			FacebookEntity entity = FacebookInterface.Instance.GetEntityById(playerData.sid); 
			// The image is requested even for friends without a Facebook entity, whose rows are
			// then not listed but destroyed.
			FacebookInterface.Instance.LoadImage (playerData.sid, item.icon);
			if (entity != null) {
				item.tf_opponentName.text = entity.LastName;
				item.buttonOpponentHeart.gameObject.SetActive(!playerData.sended.life);
				isSendedEnabled |= !playerData.sended.life;
				opponents.Add(item);
			} else {
				Destroy(item.gameObject);
			}
			
		}
		// Descending: scores 300, 500, 100 become 500, 300, 100.
		opponents.Sort(delegate(OpponentItem x, OpponentItem y) {
			return y.score.CompareTo(x.score);
		});
		ShowOpponents();
	}
	
	private void ShowOpponents () {
	    int index = 0;
	    foreach (OpponentItem item in opponents) {
			// Rows go at x 0, 130, 260, all at y -30. Width is set before index increments, so
			// three rows end at 115 + 2 * 130 = 375.
			itemsContainer.rectTransform.sizeDelta = new Vector2(115 + index * 130, 125);
			item.rect.anchoredPosition = new Vector2(index * 130, -30);
	        item.tf_place.text = (++index).ToString();
	    }
	}
	
	
	void Update()
	{
	
	}

	/// <summary>
	/// Logged out, the list is left as it was. Instance.InitInfo activates the shared panel,
	/// creating it first if none exists, and this object is then activated too.
	/// </summary>
	public void InitInfo (Dialog currentDialog, Vector2 parentsPosition, Vector2 parentsSize, Vector2 catSize) {
		this.currentDialog = currentDialog;
		level = Level.Instance.current.id;
		UpdatePosition(parentsPosition, parentsSize, catSize);
		if (Main.user.isLoggedOn) {
			InitializeOpponents();
		}
		Instance.InitInfo ();
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Stores the parent and cat sizes, then resets scale to 1 and recentres against the dialog.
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
	
	public void Display (bool visible) {
		gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// Removes the connect listener and event subscriptions; the SendAll listener and the object
	/// remain.
	/// </summary>
	public void DestroyDialog () {
		buttonConnectIdle.onClick.RemoveListener(Connect);
		
		FacebookController.onConnectSuccess -= onConnectSuccess; 
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
	}
	
}
