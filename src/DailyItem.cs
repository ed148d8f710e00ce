/*
 * One day's tile in a daily-gift list. Init fills the title, icon and amount for a gold, ruby or
 * booster gift and keeps the callback; then one of CompliteDay, CurrentDay or NextDay sets the
 * tile's look, and only CurrentDay shows the Get button. Clicking Get ticks the tile, hides the
 * button, credits the prize and then runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyItem : MonoBehaviour {

	public Text tf_title;

	public Text tf_count;

	public Image i_Ico;

	public Button btn_get;

	public Text tf_get;

	public Image i_Check;

	public Sprite[] checkUnCheck;

	private TypeDailyGift currentType;

	private Booster boosterPrize;

	private int countPrize;

	private System.Action _callback;

    void Start() {
		btn_get.onClick.AddListener (ClickGet);
    }

	/// <summary>
	/// boosterId is only read for BOOSTER gifts; ClickGet relies on boosterPrize set here, so a
	/// booster tile must be initialised before its button is pressed.
	/// </summary>
	public void Init(TypeDailyGift type, int count, int currentDay, System.Action callback, int boosterId = -1){
		currentType = type;
		countPrize = count;
		_callback = callback;

		tf_title.text =  Localization.t ("daily_gift_day") + " " + currentDay;
		tf_get.text = Localization.t ("daily_gift_get");

		tf_count.enabled = true;
		switch (currentType) {
		case TypeDailyGift.GOLD:
			i_Ico.sprite = GameConfig.COINS[4];
			tf_count.text = "x" + countPrize;
			break;
		case TypeDailyGift.RUBY:
			i_Ico.sprite = GameConfig.RUBYS[4];
			i_Ico.SetNativeSize();
			tf_count.text = "x" + countPrize;
			break;
		case TypeDailyGift.BOOSTER:
			boosterPrize = Booster.GetBoosterByType(boosterId);
			boosterPrize.SetIcon(i_Ico);
			tf_count.text = "x" + countPrize;
			// A single booster hides the amount, so "x1" is never shown, while 2 or more shows
			// "x2" and up.
			if(countPrize < 2)
				tf_count.enabled = false;
			break;
		}
	}

	void ClickGet(){
		i_Check.enabled = true;
		btn_get.gameObject.SetActive (false);

		switch (currentType) {
		case TypeDailyGift.GOLD: 
			Main.user.coins += countPrize;
			break;
		case TypeDailyGift.RUBY: 
			// With a non-empty lastLoginId, rubies are credited on the server and the local ruby
			// count is overwritten with the "coins" value from the response; otherwise they are
			// added locally at once.
			if(Main.user.lastLoginId != string.Empty)
				ServerAPI.SaveBalance(data => {
					Main.user.ruby =  (int)data["coins"].n;
				}, countPrize);
			else
				Main.user.ruby += countPrize;
			break;
		case TypeDailyGift.BOOSTER: 
            boosterPrize.count += countPrize;
            boosterPrize.UpdateCount();
			break;
		}

		if (_callback != null)
			_callback ();
	}

	public void CompliteDay() {
		i_Check.enabled = true;
		i_Ico.material = Framework.M_SPRITES;
		// Index 0 of checkUnCheck is the claimed mark and index 1 the locked mark used by NextDay.
		i_Check.sprite = checkUnCheck [0];
		btn_get.gameObject.SetActive (false);
	}

	public void CurrentDay() {	
		i_Check.enabled = false;
		i_Ico.material = Framework.M_SPRITES;
		btn_get.gameObject.SetActive (true);
	}

	public void NextDay() {
		i_Check.enabled = true;
		i_Check.sprite = checkUnCheck [1];
		// Future days get the desaturation material, while claimed and current days get the normal
		// sprite material back.
		i_Ico.material = Framework.DESATURATION;
		btn_get.gameObject.SetActive (false);
	}
}
