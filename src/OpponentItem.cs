/*
 * Shows one opponent's row on the score board and lets the player send that opponent a life once.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpponentItem : MonoBehaviour {

	public Button buttonOpponentHeart;
	public Text tf_opponentScore;
	public Text tf_opponentName;
	public Text tf_place;
    public Image icon;

	public RectTransform rect;

    public string id;
    public long score;

	void Awake () {
		rect = GetComponent<RectTransform>();
		buttonOpponentHeart.onClick.AddListener(SendLive);
	}

	public void SendLive () {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        // The sended.life flag on the server entity blocks a second send to the same id. The
        // request body is a one-element JSON list, e.g. {"list":["42"]}.
        if (id!=string.Empty && !ServerData.GetEntityById(id).sended.life)
        {
            ServerAPI.SendNotified(ServerData.test, "{\"list\":[\""+ id +"\"]}",2);
            FacebookInterface.Instance.SendNotifications(id);
            ServerData.GetEntityById(id).sended.life = true;
            buttonOpponentHeart.gameObject.SetActive(false);
        
        // Both score views are notified, so each of them can react to the send.
        HighScores.Instance.onSendedLive();
        HighScoresVertical.Instance.onSendedLive();
        }
	}

    /// <summary>
    /// Returns the id and marks it as sent, without sending anything itself. A second call returns
    /// an empty string, as does an item with no id.
    /// </summary>
    public string GetSid()
    {
        if (id!=string.Empty && !ServerData.GetEntityById(id).sended.life)
        {
            ServerData.GetEntityById(id).sended.life = true;
            buttonOpponentHeart.gameObject.SetActive(false);
            return id;
        }
        return string.Empty;
    }
	
	void Update () {
	}

    internal void Initialize()
    {
        
    }
}
