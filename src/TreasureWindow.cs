/*
 * Holds the treasure table loaded from configJson and answers queries about it, besides showing a
 * simple dialog. Init parses the JSON list into TreasureInfo entries (id, lvl, and value as coins)
 * only when GameConfig.EnableTreasure is set, so with it off every lookup sees an empty list.
 * Picked treasures are tracked in PlayerPrefs under "pick_treasure_" plus the id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TreasureWindow : Dialog
{
    private static TreasureWindow _instance;
    public static TreasureWindow Instance
    {
        get
        {
            if (_instance == null)
            {
				SetInstance<TreasureWindow>(out _instance);
            }
            return _instance;
        }
    }

    public TextAsset configJson;
    public Image popupBG;
    public Button buttonContinue;
    public Text textFeidlContinue;
    public Text tf_descr;
    public Text tf_title;
    public Text tf_count;
    public Text tf_count_descr;
	public Animator animShow;
	public Image mainIco;

    List<TreasureInfo> info = new List<TreasureInfo>();

    public override void Awake()
    {
        _instance = this;
        buttonClose = gameObject.transform.FindChild("Main/buttonClose").gameObject.GetComponent<Button>();
        base.Awake();

        GameEvents.OnLocanizationChanged += UpdateLocalization;

		UpdateLocalization ();

		Init();
    }

    public void UpdateLocalization()
    {
    }

	public void Init()
	{
        if (!GameConfig.EnableTreasure)
            return;
		JSONObject config = new JSONObject(configJson.ToString(), -2, false, false);
		foreach (JSONObject treasure in config.list)
		{
			TreasureInfo item = new TreasureInfo((int)treasure["id"].n, (int)treasure["lvl"].n, (int)treasure["value"].n);
			info.Add(item);
		}
	}

    /// <summary>
    /// Returns the first unpicked treasure whose level equals the progress exactly, or -1. For
    /// example, progress 10 with an entry of id 3 at level 10, and no pick_treasure_3 key, returns
    /// 3.
    /// </summary>
    public int isAvailableTreasure(int countProgress)
	{
        foreach (TreasureInfo obj in info)
        {
            if (obj.level == countProgress && PlayerPrefs.GetInt("pick_treasure_" + obj.id, 0) == 0)
                return obj.id;
        }
		return -1;
	}

    /// <summary>
    /// Returns true only for a known id whose required level is still above countLevels; an unknown
    /// id gives false.
    /// </summary>
    public bool isLocked( int id_Treasure, int countLevels)
    {
        foreach (TreasureInfo obj in info)
        {
            if (obj.id == id_Treasure && countLevels < obj.level)
                return true;
        }
        return false;
    }

    public void InitInfo()
    {
		DialogManager.ShowDialog(this);
    }

    /// <summary>
    /// List.Find returns the default struct when no id matches, so an unknown id yields 0 coins;
    /// GetNeedLevel likewise yields 0.
    /// </summary>
    public int GetTreasureCoins(int id)
    {
        TreasureInfo item = info.Find(delegate (TreasureInfo element) {
            return element.id == id;
        });
        return item.coins;
    }

    public int GetNeedLevel(int id)
    {
        TreasureInfo item = info.Find(delegate (TreasureInfo element) {
            return element.id == id;
        });
        return item.level;
    }

	public void PickChest()
	{
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		// Picking a chest only plays the click and closes the dialog.
		OnBtnCloseClick();
	}

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}

public struct TreasureInfo
{
    public int id;
    public int level;
    public int coins;

    public TreasureInfo(int id, int lev, int coin)
    {
        this.id = id;
        level = lev;
        coins = coin;
    }
}
