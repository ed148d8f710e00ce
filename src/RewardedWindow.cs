/*
 * Grants a one-time chest of coins when the player's star total passes a threshold. InitJson reads
 * the thresholds and coin amounts from a JSON text asset. CheckStars, run on each StarsChange,
 * picks a reached threshold and calls InitInfo half a second later if Welcome.Instance.destroy is
 * true at that moment. InitInfo records the threshold in PlayerPrefs, adds the coins and shows the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RewardedWindow : Dialog
{

    private static RewardedWindow _instance;
    public TextAsset RewardInfo;
    /// <summary>
    /// Star threshold per JSON entry, indexed by id - 1, in parallel with STARS_REWARD.
    /// </summary>
    private int[] STARS_SHOW;
    private int[] STARS_REWARD;
    public Sprite[] Icons;

    public Button btn_Continue;
    public Text tf_Title;

    public Text tf_descr_1;
    public Text tf_descr_2;
    public Text tf_buttonCont;
    public Text tf_countCoins;
    public Image mainIco;

    public static RewardedWindow Instance
    {
        get
        {
            if (_instance == null)
                Dialog.SetInstance(out _instance);
            return _instance;

        }
    }

    public override void Awake()
    {
        _instance = this;
        buttonClose = transform.FindChild("Main/buttonClose").GetComponent<Button>();
        base.Awake();
        InitJson();
        btn_Continue.onClick.AddListener(ClickContinue);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        GameEvents.StarsChange += CheckStars;
    }


    public void CheckStars(int stars)
    {
        // Scans from the last entry down and takes the first threshold the total is at or above by
        // at most 3. For example, with thresholds {10, 20}, 22 stars picks 20, while 25 stars
        // matches neither.
        for (int i = STARS_SHOW.Length - 1; i >= 0; --i)
        {
            if (stars >= STARS_SHOW[i] && (stars - STARS_SHOW[i]) < 4)
            {
               
                // The break right after scheduling leaves i at the matched index when the callback
                // reads it.
                SimpleTimer.SetTimeout(() => {
                    // If the check fails nothing is saved, so a later star change inside the
                    // window can try again.
                    if (Welcome.Instance.destroy)
                        InitInfo(RewarderType.CHEST, STARS_REWARD[i], STARS_SHOW[i]);
                }, 0.5f);


                break;
            }
        }
    }

    void InitJson()
    {
        JSONObject rewarded = new JSONObject(RewardInfo.ToString());
        STARS_SHOW = new int[rewarded.list.Count];
        STARS_REWARD = new int[rewarded.list.Count];
        foreach (var item in rewarded.list)
        {
            // Ids must run from 1 to the entry count, each one filling its own slot.
            STARS_SHOW[(int)item["id"].n - 1] = (int)(item["star"].n);
            STARS_REWARD[(int)item["id"].n - 1] = (int)(item["reward"].n);
        }
    }
    /// <summary>
    /// The rewarded_&lt;star&gt; key is set before anything is shown, so each threshold pays out
    /// once even across sessions.
    /// </summary>
    public void InitInfo(RewarderType type, int Coins, int star)
    {

        if (!PlayerPrefs.HasKey("rewarded_" + star))
            PlayerPrefs.SetInt("rewarded_" + star, 1);
        else
            return;
        switch (type)
        {

            case RewarderType.COIN:
                tf_Title.text = Localization.t("general_SmallFortuneWindow_title");
                tf_descr_1.text = Localization.t("general_bonus_level_completed");
                tf_descr_2.text = Localization.t("general_bonus_level_next");
                mainIco.sprite = Icons[0];
                tf_countCoins.text = Coins.ToString();
                Main.user.coins += Coins;
                EnableCoins(true);
                break;
            case RewarderType.CHEST:
                tf_Title.text = Localization.t("general_SmallFortuneWindow_tfSmallFortune");
                // The chest message is formatted with the star threshold and the coin amount,
                // while EnableCoins hides the separate count.
                tf_descr_2.text = Localization.t("general_SmallFortuneWindow_tfMessage", star, Coins);
                mainIco.sprite = Icons[1];
                tf_countCoins.text = Coins.ToString();
                Main.user.coins += Coins;
                EnableCoins (false);
                break;
        }
        DialogManager.ShowDialog(this);
    }
    public void UpdateLocalization()
    {
        // Sets the title to the continue text as well, until InitInfo writes a reward title.
        tf_Title.text = tf_buttonCont.text = Localization.t("button_continue");
    }

    void ClickContinue() {
        DialogManager.HideDialog(this);
    }

    /// <summary>
    /// Toggles only the Text components, leaving their objects active.
    /// </summary>
    void EnableCoins(bool state) {
        tf_descr_1.enabled = state;
        tf_countCoins.enabled = state;
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.StarsChange -= CheckStars;
        _instance = null;
        base.DestroyDialog();
    }
}
