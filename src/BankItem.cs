/*
 * One purchasable bank offer. Awake finds the buy button and text fields by child path and listens
 * to the row's toggle. ChangeState keeps one selected offer in Bank.Instance.currentItem by
 * switching off the previously selected toggle. BuyItem starts the store purchase with the current
 * refer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BankItem : MonoBehaviour {
	public TypeGoods typeItem;
	public int value;

	public Button buttonBuy;
	public Text tf_discount;
	public Toggle checkBuy;
    public Image okToggle;
	public float price;
	public Text tf_count;
	public Text tf_price;
	public int type;
	public int id;
	public int tier;
	public string store_id;
	public Image mainIco;
	
	public RectTransform rect;
	
	// Use this for initialization
	void Awake () {
		buttonBuy = transform.FindChild("buttonBuy").gameObject.GetComponent<Button>();
		rect = GetComponent<RectTransform>();
		tf_price = transform.FindChild("buttonBuy/tf_buttonBuyPrice").gameObject.GetComponent<Text>();
		tf_count = transform.FindChild("mainIco/textFieldCoins").gameObject.GetComponent<Text>();
		
		checkBuy.onValueChanged.AddListener(ChangeState);
	}

	//TOGGLE START
	void ChangeState(bool state)
	{
        okToggle.enabled = state;
		// Switching off is ignored for any item that isn't current. For the current item, the
		// check below turns its toggle back on, so the user can't clear the selection.
		if(!state && Bank.Instance.currentItem != this) return;
		if(Bank.Instance.currentItem != this) {
			BankItem oldItem = Bank.Instance.currentItem; 
			Bank.Instance.currentItem = this;
            // Setting the old toggle to false re-enters ChangeState for the old item with false.
            // That call returns at the first check because the old item is no longer current.
            oldItem.checkBuy.isOn = false;
		}
		if(Bank.Instance.currentItem == this && !Bank.Instance.currentItem.checkBuy.isOn) {
			Bank.Instance.currentItem.checkBuy.isOn = true;
			return;
		}
		Bank.Instance.currentItem.checkBuy.isOn = true;
	}
	//TOGGLE END
	
	public void SetDiscont(string disc)
	{
		tf_discount.enabled = true;
		tf_discount.text = disc;
	}
	
	
	
	public void BuyItem ()
	{
		SoundControl.playSound(SoundEffects.SOUND_BUY);

        BankItem bi = this;
        // With a last login id, the server coin count is copied into Main.user.ruby first, and the
        // purchase starts only inside that callback.
        if (Main.user.lastLoginId != string.Empty)
        {
            ServerAPI.SyncCoin((JSONObject json) =>
            {
                Main.user.ruby = (int)json["coins"].n;
                WDebug.Log("iPhone buy");
                Payments.Instance.BuyCoins(bi.store_id, Bank.Instance.currentRefer);
            });
        }
        else
        {
            WDebug.Log("iPhone buy");
            Payments.Instance.BuyCoins(store_id, Bank.Instance.currentRefer);
        }
		
	}
	
	void Update () {
	
	}

	internal void Initialize()
	{
	}
	
}
