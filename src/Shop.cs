/*
 * A three-item shop dialog. Awake collects the item1 to item3 children of popupBG, subscribes to
 * language changes, marks the dialog as not destroyable before the base setup and initialises each
 * item. InitInfo refreshes the three items with indices 1 to 3 and shows the dialog through
 * Instance. OnHide ends the language subscription.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class Shop : Dialog
{
    private static Shop _instance;
    public Image popupBG;
    public Text tf_title;
    public ShopItem[] items;



    public static Shop Instance
    {
        get
        {
            if (_instance == null)
                Dialog.SetInstance(out _instance);
            return _instance;
        }
    }
    // Use this for initialization 
    public override void Awake()
    {
        _instance = this;
        // Unlike the other dialogs here, the close button sits directly under the root.
        buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();


        // Order matters: fillShopItems passes index i to items[i - 1], so item1 receives 1.
        items = new ShopItem[] {
            popupBG.transform.FindChild("item1").gameObject.GetComponent<ShopItem>(),
            popupBG.transform.FindChild("item2").gameObject.GetComponent<ShopItem>(),
            popupBG.transform.FindChild("item3").gameObject.GetComponent<ShopItem>()
        };
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
        // Set before base.Awake, which runs after it.
        destroyable = false;
        base.Awake();
        // Items get a parameterless setup once here and an indexed one on every InitInfo.
        for (int i = 0; i < items.Length; i++)
            items[i].Initialize();
    }


    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("popup_shop_title");
    }

    public void InitInfo()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        fillShopItems();
        DialogManager.ShowDialog(Shop.Instance);

    }
    // Update is called once per frame
    void Update()
    {



    }

    /// <summary>
    /// Ends the subscription made in Awake, then runs the base hide.
    /// </summary>
    public override void OnHide()
    {

        GameEvents.OnLocanizationChanged -= UpdateLocalization;

        base.OnHide();
    }
    public void fillShopItems()
    {
        // Handles exactly three items, indices 1 to 3, matching the array built in Awake.
        for (int i = 1; i <= 3; i++)
        {
            items[i - 1].Initialize(i);
        }

    }

    /// <summary>
    /// Clearing _instance makes the next Instance access look the dialog up again.
    /// </summary>
    public override void DestroyDialog()
    {
        _instance = null;
        base.DestroyDialog();
    }
}
