/*
 * A booster slot on the level-start screen. Initialize runs the base setup, shows the stock count,
 * wires the click and, for an empty booster, shows its shop price with the coin or ruby icon; with
 * stock the price stays hidden. Clicking an empty booster logs an analytics event and opens
 * BoosterOffer, while _Lock greys the slot and moves the click to BoosterBlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelStartBoosterIcon : BoosterIcon {

    public Image boosterCountBG;
    public Image cost_ico;
    public Text tf_cost;
    public Image lock_ico;

    


    internal override void Awake()
    {
        base.Awake();
    }

    public override void Initialize(bool baseClass = false)
    {
        base.Initialize(false);
        tf_count.text = booster.count.ToString();

        button = GetComponent<Button>();
        button.onClick.AddListener(OnBoosterSelect);

        if (booster.count == 0)
        {
            GoodsEntity entity = ShopGoods.GetItemById(booster.id);
            // TYPE_GOODS slot 0 is the coin icon and slot 1 is used for every other currency type.
            if (entity.typeGoods == TypeGoods.coins)
                cost_ico.sprite = GameConfig.TYPE_GOODS[0];
            else
                cost_ico.sprite = GameConfig.TYPE_GOODS[1];

            // The price shown is the sum of both costs, e.g. cost_coins 0 and cost_ruby 15 gives
            // "15".
            tf_cost.text = (entity.cost_coins + entity.cost_ruby).ToString();
        }
        else
        {
            tf_cost.enabled = false;
            cost_ico.enabled = false;
        }
    }

    public override void UpdateCost()
    {
        // The price is only hidden once stock appears; this method never shows it again when the
        // count falls back to zero.
        if (booster.count > 0)
        { 
            tf_cost.enabled = false;
            cost_ico.enabled = false;
        }
    }

    public void _Lock() {
        lock_ico.enabled = true;
        cost_ico.enabled = false;
        tf_cost.enabled = false;
        add.enabled = false;
        boosterIcon.enabled = false;
        Deactivate();
    }

    void OnBoosterSelect() {
        
        // Boosters in stock do nothing here on click.
        if (booster.count <= 0)
        {
            int price = ShopGoods.GetItemPrice(booster.id);
            EventAnalysis.flurryController.Events(EventAnalysis._Buy_Booster_Click, new string[]{
				"level",Level.Instance.current.id.ToString(),
				"boost", booster.type.ToString(),
				"price", price.ToString()
			});
             BoosterOffer.Instance.InitInfo(booster, false);
        }
    }

    private void BuyBoosterRespond() {
        // Stock grows by the shop item's pack count, then the display is refreshed.
        booster.count += ShopGoods.GetItemById(booster.id).count;
        booster.UpdateCount();

		int price = ShopGoods.GetItemPrice(booster.id);
		EventAnalysis.flurryController.Events(EventAnalysis._Buy_Booster_Success, new string[]{
			"level",Level.Instance.current.id.ToString(),
			"boost", booster.type.ToString(),
			"price", price.ToString()
		});
    }

    /// <summary>
    /// Swaps listeners so clicks on a locked slot reach OnBoosterBlockedClick instead of
    /// OnBoosterSelect.
    /// </summary>
    public void Deactivate() {
        button.onClick.RemoveListener(OnBoosterSelect);
        button.onClick.AddListener(OnBoosterBlockedClick);
    }

    void OnBoosterBlockedClick() {
        // The first argument is true when the booster needs a higher level than the current one.
        BoosterBlocked.Instance.InitInfo(booster.levelNeed > Level.Instance.current.id, booster.id);
    }
}
