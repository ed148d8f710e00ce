/*
 * Runs the shop dialog, which has two tabs and a rewarded video that grants free rubies. One tab
 * sells ruby packs bought through the store; the other sells coin packs paid for with rubies.
 * InitInfo builds both item lists once through InitCash, picks the tab and shows the dialog.
 * buttonBuy routes the current item to Payments for ruby packs or to BuyItem for coin packs, and
 * BuyItemFinish credits a finished store purchase. A user with an empty lastLoginId has balances
 * changed locally. Otherwise the change goes to ServerAPI.SaveBalance as a delta, and the ruby
 * total is taken from the reply's coins field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Bank : Dialog
{
    private static Bank _instance;
    public List<BankItem> bankItemsCoins = new List<BankItem>();
    public List<BankItem> bankItemsRubys = new List<BankItem>();
    public BankItem currentItem;
    public CoinsBought coinsBought;
    public Image popupBG;
    public GameObject bankItem;
    public GameObject razdel;
    public GameObject ContCoins, ContRuby;
    public Image itemsContainerCoins;
    public Image itemsContainerRubys;
    public RectTransform parentRazdel;
    public Text tf_title;
    public Text tf_freebutton;
    public Button buttonBuy;
    public Text tf_buttonBuy;
    public TextAsset jsonDataCoins;
    public TextAsset jsonDataRubys;
    public int ITEMS_COUNT = 1;
    public GameObject paysLenta;
    public Text tf_pays_title, tf_pays_decr;
    public Button VideoButton;
    private RectTransform temp_ads;
    private RectTransform temp_buy;
    /// <summary>
    /// Anchored position the buy button moves to when DesableFreeAds hides the video button.
    /// </summary>
    private Vector2 centerPos = new Vector2(330, -454);
    /// <summary>
    /// Set by either list builder. Once true, InitCash skips both builders, so the lists are built
    /// only once per instance.
    /// </summary>
    public bool initializedBank = false;
    /// <summary>
    /// Source tag from InitInfo. It is passed to Payments and reused when BuyItem reopens the ruby
    /// tab.
    /// </summary>
    public string currentRefer = string.Empty;
    public List<int> currency = new List<int>();
    public Dictionary<string, string> currencySymbols = new Dictionary<string, string>();

    public static Bank Instance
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
        destroyable = false;

        buttonClose = base.gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        buttonClose.onClick.AddListener(CloseBank);

        VideoButton.onClick.AddListener(ClickVideoAds);
        // When ChangePay fires, the free video offer is hidden, and nothing here turns it back on.
        GameEvents.ChangePay += DesableFreeAds;

        base.Initialize();
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
        coinsBought.Hide();
        base.Awake();

        // Cached for DesableFreeAds, which moves the buy button and hides the video button.
        temp_ads = VideoButton.GetComponent<RectTransform>();
        temp_buy = buttonBuy.GetComponent<RectTransform>();
        buttonBuy.onClick.AddListener(BuyCurrentItem);
    }

    private void CloseBank()
    {
        // Closing alternates: when ShowBank is true an offer popup opens and the flag flips to
        // false, so the next close skips the popup and flips it back.
        if (OfferPopup.Instance.ShowBank)
        {
            OfferPopup.Instance.InitInfo(OfferPopup.TypeOffer.Coins, EventAnalysis.BANK_CLOSED);
        }
        OfferPopup.Instance.ShowBank = !OfferPopup.Instance.ShowBank;
    }

    private void DesableFreeAds()
    {
        temp_buy.anchoredPosition = centerPos;
        temp_ads.gameObject.SetActive(false);
    }

    private void ClickVideoAds()
    {
        VideoButton.interactable = false;
        // The fifth argument is progress toward the review count. PlayerPrefs bank_ads defaults to
        // COUNT_BANK_REVIEW, and the float cast avoids integer division. With a count of 3 and a
        // stored 1 it is 1 - 1/3, about 0.67. Reward or AdsFail re-enables the button.
        VideoAdsManager.Instance.ShowVideo("bank_ads", FreeEditionConfig.COUNT_BANK_REVIEW, Reward, AdsFail, 1 - PlayerPrefs.GetInt("bank_ads", FreeEditionConfig.COUNT_BANK_REVIEW) / (float)FreeEditionConfig.COUNT_BANK_REVIEW, TypeAds.Test, AdsConfig.REWARD_BANK);
    }

    private void AdsFail()
    {
        VideoButton.interactable = true;
    }
    private void Reward()
    {
        VideoButton.interactable = true;
        EventAnalysis.AdsAnalytics("Bank", ((TypeAds)VideoAdsManager.Instance.currentAds).ToString());
        // Marks that the bank granted something during this opening; InitInfo resets it.
        UseBank = true;

        // An empty lastLoginId means rubies are added locally. Otherwise the server adds
        // COUNT_COINS, and its returned coins field becomes the ruby balance.
        if (Main.user.lastLoginId == string.Empty)
        {
            Main.user.ruby += FreeEditionConfig.COUNT_COINS;
        }
        else
        {
            ServerAPI.SaveBalance((json) => {
                Main.user.ruby = (int)json["coins"].n;
            }, FreeEditionConfig.COUNT_COINS);
        }
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("popup_bank_title");
        tf_buttonBuy.text = Localization.t("button_buy");
        tf_pays_title.text = Localization.t("bank_info_title");
        tf_pays_decr.text = Localization.t("bank_info_descr");
        tf_freebutton.text = Localization.t("free_module_free");
    }

    private void Update()
    {
    }

    internal void InitInfo(TypeBank type, string refer)
    {
        currentRefer = refer;
        VideoButton.interactable = true;
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        coinsBought.Hide();
        // Builds both lists on the first opening only; later openings reuse them.
        InitCash();

        UseBank = false;
        if (type == TypeBank.Coins)
        {
            ContCoins.SetActive(true);
            // Index 0 is the item built from the last source entry, because the builders loop from
            // the end. Its toggle is switched on at every opening.
            bankItemsCoins[0].checkBuy.isOn = true;
            ContRuby.SetActive(false);
            paysLenta.SetActive(false);
        }
        else
        {
            ContRuby.SetActive(true);
            bankItemsRubys[0].checkBuy.isOn = true;
            ContCoins.SetActive(false);
            // The payment info strip appears only on the ruby tab.
            paysLenta.SetActive(true);
        }

        DialogManager.ShowDialog(Instance);
    }

    public void BuyCurrentItem()
    {
        // Ruby packs are bought through Payments with the stored refer tag. The buy button stays
        // locked until BuyItemFinish or CanselBuy re-enables it.
        if (currentItem.typeItem == TypeGoods.rubys)
        {
            Payments.Instance.BuyCoins(currentItem.store_id, currentRefer);
            buttonBuy.interactable = false;
        }
        else
        {
            // Coin packs are paid in rubies and settled by BuyItem.
            BuyItem(currentItem);
        }
    }

    public void InitCash()
    {
        if (!initializedBank)
        {
            initRubis();
            initCoins();
        }
    }

    private void initRubis()
    {
        // The list is replaced, not appended to, so it holds only the items built here.
        bankItemsRubys = new List<BankItem>();
        int i;

        // загружаем рубины из стора IAP
        var items = BankGoods.GetBankItems();
        int size = items.Count;

        // Walks the store items from last to first, so i is the 1-based source index and the list
        // ends up in reverse order.
        for (i = items.Count; i >= 1; i--)
        {
            int count_coins = items[i - 1].value;

            var go = Instantiate(bankItem.gameObject, bankItem.transform.position, bankItem.transform.rotation) as GameObject;
            var BITStoreScript = go.GetComponent<BankItem>();

            BITStoreScript.typeItem = TypeGoods.rubys;
            BITStoreScript.transform.SetParent(itemsContainerRubys.transform);
            // Rows step down 45 units per item from a top of 10 + 40*(count+1). With three items,
            // i = 3, 2, 1 gives y = 170, 125, 80.
            BITStoreScript.rect.anchoredPosition = new Vector2(0, 10 + (-(size - i) * 45 + 40 * (items.Count + 1)));

            // The icon index is the 0-based source index clamped to 0..4, so items past the fifth
            // reuse the fifth sprite.
            BITStoreScript.mainIco.sprite = GameConfig.RUBYS[Mathf.Clamp(i - 1, 0, 4)];
            BITStoreScript.mainIco.SetNativeSize();
            var image = BITStoreScript.buttonBuy.GetComponent<Image>();
            // Ruby rows hide the buy button's image, shift it 35 units right and are squashed to
            // 90% height.
            image.enabled = false;
            BITStoreScript.buttonBuy.GetComponent<RectTransform>().anchoredPosition += new Vector2(35, 0);
            BITStoreScript.transform.localScale = new Vector3(1, 0.9f, 1);

            BITStoreScript.value = count_coins;
            BITStoreScript.tf_count.text = count_coins.ToString();

            float cost = items[i - 1].cost;
            BITStoreScript.tier = items[i - 1].tier;
            BITStoreScript.price = cost;

            // A discount label is shown only when the store item carries a non-empty discont
            // string.
            if (items[i - 1].discont != string.Empty)
            {
                BITStoreScript.SetDiscont(items[i - 1].discont);
            }

            BITStoreScript.tf_price.text = "$" + cost.ToString();

            BITStoreScript.store_id = items[i - 1].id;
            BITStoreScript.type = items[i - 1].type;
            // id keeps the 1-based source index, not the list position.
            BITStoreScript.id = i;

            bankItemsRubys.Add(BITStoreScript);
            // Separators sit 25 units below each row's y, with none for the first source item.
            // With three items they land at 145 and 100.
            if (i != 1)
            {
                InstSection(parentRazdel, new Vector2(0, -15 + (-(size - i) * 45 + 40 * (items.Count + 1))));
            }
        }

        // Requires at least one store item, since index 0 is read. initCoins overwrites
        // currentItem afterwards.
        currentItem = bankItemsRubys[0];
        RectTransform rt = itemsContainerRubys.GetComponent<RectTransform>();
        // Height gives 80 units per item plus two spare rows and 20 of padding, so three items
        // give 420.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, (size + 2) * 80 + 20);
        initializedBank = true;
    }

    private void initCoins()
    {
        bankItemsCoins = new List<BankItem>();
        int i;

        // Coin packs come from the bundled JSON asset's currency array, with a value and a cost
        // per entry.
        JSONObject obj = new JSONObject(jsonDataCoins.ToString());

        int size = obj["currency"].list.Count;
        BankItem BITStoreScript = null;

        for (i = obj["currency"].list.Count; i >= 1; i--)
        {
            JSONObject jsonBankItem = obj["currency"][i - 1];
            int count_coins = (int)jsonBankItem["value"].n;

            GameObject go = Instantiate(bankItem.gameObject, bankItem.transform.position, bankItem.transform.rotation) as GameObject;
            BITStoreScript = go.GetComponent<BankItem>();
            BITStoreScript.transform.SetParent(itemsContainerCoins.transform);
            // Same layout as the ruby rows with a 55-unit step. Three entries give y = 170, 115,
            // 60, with separators 20 below each row's y at 150 and 95.
            BITStoreScript.rect.anchoredPosition = new Vector2(0, 10 + (-(size - i) * 55 + 40 * (obj["currency"].list.Count + 1)));
            BITStoreScript.typeItem = TypeGoods.coins;
            BITStoreScript.mainIco.sprite = GameConfig.COINS[Mathf.Clamp(i - 1, 0, 4)];
            BITStoreScript.mainIco.SetNativeSize();

            BITStoreScript.transform.localScale = bankItem.transform.localScale;

            BITStoreScript.value = count_coins;
            BITStoreScript.tf_count.text = count_coins.ToString();

            float cost = jsonBankItem["cost"].n;
            BITStoreScript.price = cost;

            // The price is shown without a dollar sign, since coin packs are priced in rubies.
            BITStoreScript.tf_price.text = cost.ToString();

            BITStoreScript.id = i;
            bankItemsCoins.Add(BITStoreScript);

            if (i != 1)
            {
                InstSection(itemsContainerCoins.transform, new Vector2(0, -20 + (-(size - i) * 55 + 40 * (obj["currency"].list.Count + 1))));
            }
        }

        // This runs after initRubis in InitCash, so the default currentItem is the coin item built
        // from the last JSON entry.
        currentItem = bankItemsCoins[0];
        RectTransform rt = itemsContainerCoins.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, (size + 2) * 80 + 20);

        initializedBank = true;
    }

    private void InstSection(Transform parent, Vector2 pos)
    {
        var razdelInst = Instantiate(razdel.gameObject, razdel.transform.position, razdel.transform.rotation) as GameObject;
        razdelInst.transform.SetParent(parent);
        // Separators are scaled to 90% whichever list they belong to.
        razdelInst.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        razdelInst.GetComponent<RectTransform>().anchoredPosition = pos;
    }

    public void BuyItem(BankItem item)
    {
        SoundControl.playSound(SoundEffects.SOUND_BUY);
        // Ruby credit is local for offline users. Otherwise it is a server delta whose returned
        // total replaces the balance. The icon comes from looking the item up again by store_id.
        if (item.typeItem == TypeGoods.rubys)
        {
            if (Main.user.lastLoginId == string.Empty)
            {
                Main.user.ruby += item.value;
                coinsBought.Show(GetBankItem(item.store_id).mainIco.sprite);
            }
            else
            {
                ServerAPI.SaveBalance((json) =>
                {
                    Main.user.ruby = (int)json["coins"].n;
                    coinsBought.Show(GetBankItem(item.store_id).mainIco.sprite);
                }, item.value);

            }
        }
        else
        {
            // Coin packs cost price rubies, truncated to int. For example, 40 rubies against a
            // price of 50 fails the check and reopens the dialog on the ruby tab with the same
            // refer.
            if (Main.user.ruby - (int)item.price >= 0)
            {
                if (Main.user.lastLoginId == string.Empty)
                {
                    Main.user.ruby -= (int)item.price;
                    Main.user.coins += item.value;
                    coinsBought.Show(item.mainIco.sprite);
                }
                else
                {
                    // The server path sends the negative price as the delta, and coins are added
                    // locally only after the reply arrives.
                    ServerAPI.SaveBalance((json) =>
                    {
                        Main.user.ruby = (int)json["coins"].n;
                        Main.user.coins += item.value;
                        coinsBought.Show(item.mainIco.sprite);
                    }, (int)-(item.price));
                }
            }
            else
            {
                DialogManager.HideDialog(this);
                Instance.InitInfo(TypeBank.Rubys, currentRefer);
            }
        }
        // Re-enabled right away, before any server reply arrives.
        buttonBuy.interactable = true;
    }
    /// <summary>
    /// Credits a finished store purchase. be.id is matched against the store_id of ruby items to
    /// find the icon, and GetBankItem returns null when nothing matches.
    /// </summary>
    internal void BuyItemFinish(BankEntity be)
    {
        UseBank = true;
        if (Main.user.lastLoginId == string.Empty)
        {
            Main.user.ruby += be.value;
            coinsBought.Show(GetBankItem(be.id).mainIco.sprite);
        }
        else
        {
            ServerAPI.SaveBalance((json) =>
            {
                Main.user.ruby = (int)json["coins"].n;
                coinsBought.Show(GetBankItem(be.id).mainIco.sprite);
            }, be.value);
        }
        buttonBuy.interactable = true;
    }

    public BankItem GetBankItem(string id)
    {
        // Searches only the ruby list, since coin items get no store_id here.
        foreach (var item in bankItemsRubys)
        {
            if (item.store_id == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlocks the buy button that BuyCurrentItem locked for a ruby pack.
    /// </summary>
    public void CanselBuy()
    {
        buttonBuy.interactable = true;
    }
    static System.Action<JSONObject> hp;
    public static string openedFrom;
    /// <summary>
    /// Set when a video reward or store purchase is credited, and reset on each InitInfo.
    /// </summary>
    private bool UseBank = false;
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        buttonClose.onClick.RemoveListener(CloseBank);
        _instance = null;
        base.DestroyDialog();
    }
}
