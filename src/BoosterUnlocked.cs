/*
 * Checks every booster for an unlock after a level ends and shows one popup if any booster
 * unlocked. A booster unlocks by level when the current level equals its levelNeed and is being
 * completed for the first time. It unlocks by stars when it has a nonzero star threshold that the
 * user's stars plus the new ones reach, and it is not already unlocked. Each unlock adds the item
 * count, records the id and saves storage. Because the popup fields are rewritten for each unlock,
 * they end up showing the last booster processed.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class BoosterUnlocked : Dialog
{

    /// <summary>
    /// Assigned in Awake and cleared in DestroyDialog; the Instance getter calls SetInstance only
    /// while it is null.
    /// </summary>
    private static BoosterUnlocked _instance;
    public Image popupBG;
    public Button buttonContinue;
    public Text textFeidlContinue;
    public Text tf_name;
    public Text tf_booster_name;
    public Image boosterIconHolder;
    public Image icon;
    public Text tf_title;
    public GameObject coins;
    public static  BoosterUnlocked Instance
    {
        get
        {
            if (_instance == null)
                SetInstance(out _instance);
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        base .Awake();
        buttonContinue.onClick.AddListener(OnButtonContinueClick);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }
    private void OnButtonContinueClick()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        DialogManager.HideDialog(this);
    }
    public void UpdateLocalization()
    {
        textFeidlContinue.text = Localization.t("button_continue");
    }
    void Update()
    {
    }
    public void InitInfo(int star)
    {
        bool need = false;
        for (int i = 0; i < Booster.list.Length; i++)
        {
            // For a booster with star 30, user Stars 28 and star 3, the total is 31 >= 30, so it
            // unlocks unless its id is already in the list.
            bool starUnlock = Booster.list[i].star != 0 && Main.user.Stars+star >= Booster.list[i].star && !Main.user.unlockedBoosters.Contains(Booster.list[i].id);
            // The history count plus one must equal the level id. With 4 levels in the history,
            // only level 5 passes this check.
            if ((Level.Instance.current.id == Booster.list[i].levelNeed && Main.user.levelsHistory.Count + 1 == Level.Instance.current.id) ||
                starUnlock)
            {
                need = true;
                // Added once for each unlocked booster, so the same dialog can appear more than
                // once in the list.
                LevelCompleted.Instance.dialogsToClose.Add(this);
                Booster unlock = Booster.list[i];
                GPAchievement.Instance.ShowAchievement("unlock_" + unlock.type.ToString());
				unlock.count += ShopGoods.GetItemById(unlock.id).count;
                unlock.SetIcon(icon);
                if (starUnlock)
                {
                    coins.SetActive(true);
                    // Star unlocks also grant 500 coins; the coins graphic is shown only for them,
                    // not for the level unlock of a booster that also has a star value.
                    Main.user.coins += 500;
                }
                else
                {
                    coins.SetActive(false);
                }
                tf_booster_name.text = unlock.hintText;
                tf_name.text = Localization.t("popup_booster_unlocked_title", new object[] { unlock.title });
                
                Main.user.unlockedBoosters.Add(unlock.id);
                // The achievement fires only when this add brings the list to exactly 16 entries.
                if (Main.user.unlockedBoosters.Count == 16)
                    GPAchievement.Instance.ShowAchievement("all_boosters");
                // Storage is saved after each unlock, not once at the end.
                LocalStorage.Save(false);
                // The scan stops after unlocking a booster with no star threshold; star unlocks
                // let it go on checking the rest.
                if (Booster.list[i].star == 0)
                {
                    break;
                }
            }
        }
        if (need)
        {
            
            DialogManager.ShowDialog(this);

        }
    }
    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}
