/*
 * Popup entry offering one booster. Init (ignoring null) shows its icon, title and shop price.
 * Activate opens the purchase offer when none are owned, or uses the booster and hides the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterMenu : MonoBehaviour {

	/// <summary>
	/// Shared by all instances. While it is nonzero, each click logs an analytics event and lowers
	/// it by one.
	/// </summary>
	public static int SendInfo = 0;
	public Booster booster;
	
	public Button button;
	public Image boosterIcon;
	public Text tf_count;
	public Text tf_title;

	void Start () {
		button.onClick.AddListener (Activate);
	}

	public void Init (Booster mainBooster) {
		if(mainBooster == null) {
			return;
		}

		gameObject.SetActive(true);
		booster = mainBooster;
		boosterIcon.sprite = mainBooster.item.boosterIcon.sprite;
		tf_count.text = ShopGoods.GetItemPrice(mainBooster.id).ToString();
		tf_title.text = mainBooster.title;		
	}
	
	public void Activate () {
		if(SendInfo != 0) 
		{
			EventAnalysis.flurryController.Events(EventAnalysis._Booster_Popup_Click, "level", Level.Instance.current.id.ToString(), "boost", booster.type.ToString());		
			SendInfo --;
		}
		if (booster.count <= 0)
			BoosterOffer.Instance.InitInfo(booster, true);
		else 
		{
			booster.activate();
			gameObject.SetActive(false);
		}
	}
	
	public void DestroyObject () {
		button.onClick.RemoveListener (Activate);
		Destroy(boosterIcon);
		Destroy(tf_count);
		Destroy(button);
		Destroy(gameObject);
	}
}
