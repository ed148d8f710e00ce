/*
 * Fills one shop row from a goods group and runs its purchase. Initialize(int id) binds the row to
 * a group and sets its booster icons, counters, discount badge, price and title. A click goes
 * through an optional coin sync with the server and then Pay. Pay either buys on the server
 * through BuyBoosters or grants the boosters at once. OnBuySuccess adds the boosters and opens the
 * purchase popup. The buy button stays disabled while a request is pending. OnFail, hooked to
 * Http.OnFail, enables it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {
    public Button buttonBuy;
    public Text tf_price;  

    public GameObject discountBG;  
    public Text tf_discount;

	public Text tf_count;
    public Text tf_name;

	public int count;

	public Image bubble3;
	public Image bubble2;
	public Image bubble1;       
    public Text[] Counters; 
 
    public Image[] boosterIcons;
        
    public Text tf_discr;
	public GoodsGroupEntity group;
	
	public void Initialize()
	{
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}
	
	public void UpdateLocalization () {
		
	}
    
	private void BuyItem()
	{
		
	}
	
	// Update is called once per frame
	void Update () {

	}

   
    /// <summary>
    /// The id is 1-based: id 1 reads ShopGoods.groups[0], and the same id builds the title key,
    /// e.g. "shop_group_title1".
    /// </summary>
    internal void Initialize(int id)
    {
          group = ShopGoods.groups[id-1];
          
          
          // All three icon slots are hidden first, so only as many slots as the group has items
          // are shown again below.
          for(int i=0; i < 3; i++)
          {
              boosterIcons[i].gameObject.SetActive(false);
          }
          
          tf_discr.text = string.Empty;

          for(int i=0; i< group.items.Length; i++)
          {
                int item = group.items[i];
                
                Booster booster = Booster.GetBoosterByType(item);
                boosterIcons[i].gameObject.SetActive(true);
                Counters[i].text = group.count.ToString();
                
                
                // Each item adds one line to the description, e.g. a count of 3 gives "3 <title>".
                tf_discr.text += (group.count + " " + booster.title + "\n");
                booster.SetIcon(boosterIcons[i].transform.FindChild("icon").GetComponent<Image>());
          }
          
          
          if(group.discount!=0)
          {
            discountBG.SetActive(true);
            // The discount is shown negated: a discount of 20 reads "-20%".
            tf_discount.text = (-group.discount)+"%";
          }
          else
          {
            discountBG.SetActive(false);
          }
          
        
            
          tf_price.text = group.cost.ToString();
          count = group.count;
          group.groupId = id;
          
          tf_name.text = Localization.t("shop_group_title"+id);
          // The old listeners are cleared first, so a second Initialize call does not make one
          // click buy twice.
          buttonBuy.onClick.RemoveAllListeners();
          buttonBuy.onClick.AddListener(onBuyItemClick);
    }
    
    void onBuyItemClick()
    {
        buttonBuy.interactable = false;
        Http.OnFail += OnFail;
        if(Main.user.lastLoginId!=string.Empty)
        {
            // A signed-in user first reloads the server coin total into ruby; Pay runs only after
            // that reply arrives.
            ServerAPI.SyncCoin(json => 
            {
                Http.OnFail -= OnFail;
                Main.user.ruby = (int)json["coins"].n;
                Pay();
            });
        }
        else Pay();
        
        SoundCollection.PlaySound(SoundEffects.BUY_SPECIAL);   
         
    }
    
    void Pay()
    {

        // The check is against coins, and the cost is taken from coins before any server purchase
        // is made.
        if (group.cost <= Main.user.coins)
        {
            Main.user.coins -= group.cost;

            if (FB.IsLoggedIn || Main.user.lastLoginId!=string.Empty)
            {
                BuyBoosters();
            }
            else
            {
               OnBuySuccess();
            }
        }
        else
        {
            // When coins are short, nothing is bought and the button becomes clickable again.
            buttonBuy.interactable = true;
        }  
    }    

    public void OnFail()
    {   
        buttonBuy.interactable = true;
        Http.OnFail -= OnFail;
    }
    
    void RemoveConnectListeners()
    {
        FacebookController.onConnectCanceled -= RemoveConnectListeners;        
        FacebookController.onConnectSuccess -= BuyBoosters;
    }

    public void BuyBoosters()
    {

        Http.OnFail += OnFail;
        // The Facebook connect handlers are detached first, so a later connect event does not
        // start a second purchase.
        RemoveConnectListeners();
        ServerAPI.BuyItems(json =>
        {
            Http.OnFail -= OnFail;
            buttonBuy.interactable = true;
            
            Main.user.ruby = (int)json["coins"].n;
        
            OnBuySuccess();
        }, group.id);
    }
    
    /// <summary>
    /// Every booster type in the group gains group.count, e.g. items {a, b} with count 3 add 3 to
    /// both.
    /// </summary>
    public void OnBuySuccess()
    {
        buttonBuy.interactable = true;
        
        List<Booster> boosters = new List<Booster>();

        for (int j = 0; j < group.items.Length; j++)
        {
            Booster booster = Booster.GetBoosterByType(group.items[j]);
            booster.count += group.count;
            booster.UpdateCount();
            boosters.Add(booster);
        }

        BoosterBought.Instance.InitInfo(boosters, group);
    }
}
