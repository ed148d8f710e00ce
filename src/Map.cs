/*
 * Drives the level map screen as a singleton: it loads the episode list from a JSON resource,
 * collects the level chips, episode unlock items and treasures from the scene, and subscribes to
 * game events that OnDestroy must unsubscribe again. UpdateLevelChips is the shared refresh point:
 * it redraws chips, totals stars, shows the daily bonus button and arms the next treasure. Episode
 * gating runs through episodeEndLevels. The level after an episode's last level stays locked until
 * that episode's 1-based index is in the user's unlocked episodes, which AddUnlock adds once three
 * distinct friend ids are collected. Scrolling feeds the background through LateUpdate, and map
 * segments are shown or hidden by distance in UpdateState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
    private static Map _instance;
    public int width;
    public int height;

    public Button buttonDailyBonusIdle;
    /// <summary>
    /// Set by checkDailyBonus when more than a day has passed and cleared on claim;
    /// UpdateLevelChips reads it before showing the idle bonus button.
    /// </summary>
    private bool showDailyBonus = false;

    //statusbar
    public Image statusBarBG;
    public Image heart;
    public Image envelope;
    public Image coin;
    public Text textFieldLivesCount;
    public Text textFieldValue;
    public Image scrollView;
    public Image mapPic;
    public Image stars;
    public Text textFieldLevelId;
    public Image levelChip;
    public Transform arrowAnim;
    public RectTransform arrowAnimEpisodes;
    public Transform levelChips;
    public Transform episodesTransform;


    public List<LevelChip> levelChipsList = new List<LevelChip>();
    public List<EpisodeUnlockItem> episodes = new List<EpisodeUnlockItem>();
    public List<int> episodeEndLevels = new List<int>();
    public List<EpisodeInfo> episodesInfo = new List<EpisodeInfo>();
    public List<GameObject> mapList = new List<GameObject>();
    /// <summary>
    /// One entry per mapList segment, in the same order, holding the segment's y divided by
    /// GameConfig.MAP_SIZE; UpdateState compares these with the scroll position, so mapList must
    /// not change after Awake.
    /// </summary>
    private List<float> mapProcentes = new List<float>();
    public bool pointSaved = false;


    public TreasureController[] treasureControllers;
    public EpisodeUnlockItem currentEpisode;
    public bool fromLevelCompleted;
    public bool showNewLevel;
    public TextMesh tf_comingSoon;
    public ScrollRect scrollRect;
    public MapEpisodesBG mapBG;
    public Vector3 mousePositionClick = default(Vector3);
    public Vector3 positionClick = default(Vector3);

    public static Map Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Runs before the singleton is set, so episodeEndLevels and episodesInfo are filled before
        // any other member reads them.
        InitEpisodes();
        _instance = this;

        mainRectMap = GetComponent<RectTransform>();

        scrollView = transform.FindChild("scrollView").GetComponent<Image>();
        mapPic = scrollView.transform.FindChild("mapPic").GetComponent<Image>();
        episodesTransform = mapPic.transform.FindChild("episodes").GetComponent<Transform>();

        UpdateLevelChips();

        arrowAnim = levelChips.transform.FindChild("arrowAnim");

        GameEvents.EndGameDialogClosed += EndGameDialogClosedHandler;

        setScale();

        RectTransform rect = scrollView.GetComponent<RectTransform>();

        // setScale has just placed the scroll view at half its unscaled size, so this starts the
        // map picture at the top; with width 720 on a 1080x1920 screen the scale is 1.5, the view
        // is 720x1280 and the map y becomes -640.
        mapPic.transform.localPosition = new Vector3(mapPic.transform.localPosition.x, -1 * rect.localPosition.y,
                                                     mapPic.transform.localPosition.z);

        buttonDailyBonusIdle.onClick.AddListener(ShowDailyBonus);
        buttonDailyBonusIdle.gameObject.SetActive(false);

        GameEvents.OnDailyBonusClaimed += OnDailyBonusClaimedHandler;

        int count = 1;

        LevelChip[] chips = levelChips.GetComponentsInChildren<LevelChip>();
      foreach (LevelChip chip in chips)
      {
        // Chip object names must be "levelChip_" followed by a number, or int.Parse throws. Chips
        // are stored in child order, not by id, so lookups go through GetLevelChipById.
        int id = int.Parse(chip.gameObject.name.Replace("levelChip_", string.Empty));
            levelChipsList.Add(chip);
            chip.Initialize(id);
      }

        count = 1;
        // Episode objects must be named EpisodeUnlock_1, EpisodeUnlock_2 and so on; the scan stops
        // at the first missing number, and each id equals its list index plus one, which
        // AddUnlock(string) relies on.
        while (episodesTransform.FindChild("EpisodeUnlock_" + count) != null)
        {
            EpisodeUnlockItem e = episodesTransform.FindChild("EpisodeUnlock_" + count).GetComponent<EpisodeUnlockItem>();
            e.id = count;
            e.Initialize();
            episodes.Add(e);
            count++;
        }
        treasureControllers = FindObjectsOfType<TreasureController>();
        foreach (TreasureController treasure in treasureControllers)
        {
            treasure.SetLevel(TreasureWindow.Instance.GetNeedLevel(treasure.ID));
        }
        // Sorting by ID ascending makes UpdateLevelChips arm the closed treasure with the lowest
        // ID first.
        Array.Sort(treasureControllers, delegate(TreasureController user1, TreasureController user2)
        {
            return user1.ID.CompareTo(user2.ID);
        });

        for (int i = 0; i < mapList.Count; i++) {
          this.mapProcentes.Add(this.mapList[i].transform.localPosition.y / GameConfig.MAP_SIZE);
        }
        GameEvents.OnScreenSizeChanged += this.OnScreenSizeChanged;
        OnScreenSizeChanged();

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        
        GameEvents.ScrollMap += UpdateState;
        UpdateLocalization();

       FacebookController.onConnectSuccess +=onConnectSuccess;
    }

    void OnDestroy()
    {
        GameEvents.EndGameDialogClosed -= EndGameDialogClosedHandler;
        GameEvents.OnDailyBonusClaimed -= OnDailyBonusClaimedHandler;
        GameEvents.OnScreenSizeChanged -= this.OnScreenSizeChanged;
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        GameEvents.ScrollMap -= UpdateState;
        FacebookController.onConnectSuccess -= onConnectSuccess;
    }
    void InitEpisodes()
    {
        TextAsset levels = (TextAsset)Resources.Load("JsonInfo/Levels/levels_episodes");
        JSONObject jnfo = new JSONObject(levels.ToString());
        episodeEndLevels.Clear();
        // JSON entries are read in order, so the n-th entry is episode n: its lvl_max becomes
        // episodeEndLevels[n-1], "secondToOpen" defaults to 0 when absent, and the boolean passed
        // on is false only when "locked" equals 1.
        foreach (JSONObject item in jnfo.list)
        {
            episodeEndLevels.Add((int)item["lvl_max"].n);
            bool b = (int)item["locked"].n == 1 ? false : true;
            bool local=item.HasField("local")?true:false;
            int second=item.HasField("secondToOpen")?(int)item["secondToOpen"].n:0;
            EpisodeInfo ep = new EpisodeInfo((int)item["coin"].n,second, b,local, (int)item["id_ico"].n);
			episodesInfo.Add(ep);
            
        }
    }

    private float lastNormalizedPosition=0;

    void UpdateState(float cameraPosition) {
      for (int i = 0; i < mapList.Count; i++) {
        // A segment stays active only within 0.12 of the scroll value: at 0.5 a segment at 0.45
        // (distance 0.05) is shown and one at 0.7 (distance 0.2) is hidden. SetActive runs only
        // when the state actually changes.
        if (Mathf.Abs(cameraPosition - this.mapProcentes[i]) < 0.12f) {
          if (!this.mapList[i].activeInHierarchy) {
            this.mapList[i].SetActive(true);
          }
        }
        else {
          if (this.mapList[i].activeInHierarchy) {
            this.mapList[i].SetActive(false);
          }
        }
      }
    }
  
    public void onConnectSuccess()
    {
        // Focuses on the chip whose id equals the number of played levels; SetFocus turns 0 into 1
        // for a new player.
        Instance.SetFocus(Main.user.levelsHistory.Count);
        this.UpdateLevelChips();  
    }
    void UpdateLocalization()
    {
        tf_comingSoon.text = Localization.t("map_coming_soon");
    }

    public void ShowDailyBonus()
    {
        DailyBonus.Instance.InitInfo();
    }

    public void AddUnlock(int index_epis, string uid)
    {

        // Duplicate ids are ignored, so the count reaches 3 exactly once and the unlock request is
        // sent once.
        if (!Map.Instance.episodes[index_epis].sids.Contains(uid))
        {
            Map.Instance.episodes[index_epis].sids.Add(uid);

            if (Map.Instance.episodes[index_epis].sids.Count == 3)
            {
                currentEpisode = Map.Instance.episodes[index_epis];
                ServerAPI.UnlockForFriend(Main.user.levelsHistory.Count + 1, 2);
                UnlockMoreLevelsAskFriends.Instance.SwapContentLocker();
            }
        }
    }


    public void OnScreenSizeChanged()
    {
        setScale();
        this.mapBG.Resize();

        // Alignment is deferred by 0.1 seconds through SimpleTimer rather than run straight after
        // the resize.
        SimpleTimer.SetTimeout(AlignMap, 0.1f);
    }
    
    void AlignMap() {
      // Clamps the map's y to the range from -(map height - view height) to 0. With a map 5000
      // high and a view 1280 high the range is -3720..0, so -4000 becomes -3720.
      if (mapPic.rectTransform.anchoredPosition.y > 0) {
        this.mapPic.rectTransform.anchoredPosition = new Vector2(this.mapPic.rectTransform.anchoredPosition.x, 0);
      }
      if (mapPic.rectTransform.anchoredPosition.y < -(this.mapPic.rectTransform.sizeDelta.y - this.scrollView.rectTransform.sizeDelta.y)) {
        this.mapPic.rectTransform.anchoredPosition = new Vector2(this.mapPic.rectTransform.anchoredPosition.x, -(this.mapPic.rectTransform.sizeDelta.y - this.scrollView.rectTransform.sizeDelta.y));
      }
    }


    internal void BlowCoins()
    {
        currentEpisode.BlowCoins();
    }

    void EndGameDialogClosedHandler()
    {
        // Only acts after a level played from the map; SetVisible(true) sets that game type.
        if (Level.Instance.current == null || Globals.gameType != GameType.Map)
            return;
        if (DialogManager.showList.Count == 0 && showNewLevel && Level.Instance.current.id != GameConfig.LEVELS_COUNT)
        {
            int treasureId = TreasureWindow.Instance.isAvailableTreasure(Level.Instance.current.id);
            if (treasureId != -1)
            {
                foreach (TreasureController treasure in treasureControllers)
                {
                    if (treasure.ID == treasureId && treasure.IsClose)
                    {
                        treasure.ShowOpen();
                        break;
                    }
                }
            }
            else
            {
                // When the next level is gated behind a locked episode, showNewLevel stays true,
                // so a later dialog close checks again.
                if (!LevelIsLocked(Main.user.levelsHistory.Count + 1))
                {
                    if(LevelCompleted.fromNextButton){
                        LevelStart.nextLevelTimer = SimpleTimer.SetTimeout<int>(LevelCompleted.Instance.ShowNextLevel, Level.Instance.current.firstTime ? 0.5f : 0.5f, Main.user.levelsHistory.Count + 1);
                    }
                    UpdateLevelChips();
                    showNewLevel = false;
                }
                else
                {
                    UpdateLevelChips();
                }
            }
        }
        else if (Level.Instance.current.id == GameConfig.LEVELS_COUNT && showNewLevel)
        {
            UpdateLevelChips();
            showNewLevel = false;
        }
    }

    public LevelChip GetLevelChipById(int id)
    {
        return levelChipsList.Find((chip) => { return chip.id == id; });
    }

    public bool LevelIsLocked(int id)
    {
        // A level is locked only when the level before it ends an episode that is not yet
        // unlocked. With end levels [20, 40] and unlocked episodes [1], level 21 is open, level 41
        // is locked and level 15 is never gated.
        if (Instance.episodeEndLevels.Contains(id - 1) && EpisodIsLocked(id)) return true;
        return false;
    }

    bool EpisodIsLocked(int id)
    {
        int i = episodeEndLevels.IndexOf(id - 1);
        if (i != -1 && !Main.user.unlockedEpisodes.Contains(i + 1))
            return true;
        return false;
    }

    public void UpdateLevelChips()
    {
        int countStars = 0;

        for (int i = 0; i < levelChipsList.Count; i++)
        {
            LevelChip chip = levelChipsList[i];
            chip.UpdateChip();
            // Only levels the user has played count toward stars; levelsHistory holds one score
            // per played level, at index id - 1.
            if (chip.id <= Main.user.levelsHistory.Count)
            {
                countStars += _countStarts(chip.id);
            }
        }

        // The button appears only after the welcome screen is gone, a bonus is due, it is not
        // already shown and the user has played more than GameConfig.SHOW_DAILY_BONUS levels; the
        // tutorial follows 0.7 seconds later.
        if (Welcome.Instance.destroy && showDailyBonus && !buttonDailyBonusIdle.isActiveAndEnabled && Main.user.levelsHistory.Count > GameConfig.SHOW_DAILY_BONUS)
        {
            buttonDailyBonusIdle.gameObject.SetActive(true);
            SimpleTimer.SetTimeout(delegate()
            {
                Tutorial.Instance.ShowTutorial(10001);
            }, 0.7f);
        }


        foreach (EpisodeUnlockItem e in episodes)
            e.HideClouds();


        // Every treasure updates its state, but only the first closed one in ID order is
        // activated.
        bool canOpen = true;
        foreach (TreasureController treasure in treasureControllers)
        {
            treasure.CheckState(Main.user.levelsHistory.Count);
            if (canOpen && treasure.IsClose)
            {
                treasure.ActivateBox();
                canOpen = false;
            }
        }
        Main.user.Stars = countStars;
    }

    private int _countStarts(int id_level)
    {
        LevelInfo li = LevelsData.getLevel(id_level);
        long res = Main.user.levelsHistory[id_level - 1];
        // Thresholds must be exceeded, not met. With thresholds 1000, 2000 and 3000, a score of
        // 2500 gives 2 stars and a score of exactly 1000 gives 0.
        if (res > li.scoresStars[2])
            return 3;
        else if (res > li.scoresStars[1])
            return 2;
        else if (res > li.scoresStars[0])
            return 1;
        return 0;
    }
    public void UpdateEpisodes()
    {
        int countAv = 0;
        // The unlocked count is also the index of the next locked episode, because episode ids
        // start at 1.
        int current = Main.user.unlockedEpisodes.Count;
        // While the player stands exactly at that episode's last level, the avatars of friends who
        // have helped so far are shown; each episode needs as many avatar slots as it can hold
        // ids.
        if (Main.user.levelsHistory.Count != GameConfig.LEVELS_COUNT && episodeEndLevels[current] == Main.user.levelsHistory.Count)
        {
            countAv = 0;
            foreach (string sid in episodes[current].sids)
            {
                episodes[current].avatars[countAv].gameObject.SetActive(true);
                FacebookInterface.Instance.LoadImage(sid, episodes[current].avatarImages[countAv++]);
            }
        }
        // Unlocked episodes show their helpers only when all three ids are present.
        for (int i = 0; i < Main.user.unlockedEpisodes.Count; i++)
        {
            countAv = 0;
            if (episodes[i].sids.Count == 3)
            {
                foreach (string sid in episodes[i].sids)
                {
                    episodes[i].avatars[countAv].gameObject.SetActive(true);
                    FacebookInterface.Instance.LoadImage(sid, episodes[i].avatarImages[countAv++]);
                }
            }
        }
    }

   public void AddUnlock(string sid)
    {
        EpisodeUnlockItem episod=episodes[Main.user.unlockedEpisodes.Count];
        // Help is accepted only while the player sits at the last level of the next locked
        // episode.
        if (episodeEndLevels[episod.id - 1] != Main.user.levelsHistory.Count)
            return;

        if (episod.sids.Contains(sid)) return;

        episod.sids.Add(sid);
		Map.Instance.UpdateEpisodes();
           
        // The third distinct friend unlocks the episode: the ask-friends timer is removed, the
        // server is told, the episode id is stored, the lock timer is reset to 0 and the state is
        // saved before the chips refresh.
        if (episod.sids.Count == 3)
        {
			SimpleTimer.RemoveTimer(UnlockMoreLevelsAskFriends.unlockMoreLevelsTimer);
			ServerAPI.UnlockForFriend(Main.user.levelsHistory.Count + 1, 2);
			Main.user.unlockedEpisodes.Add(episod.id);
			Main.user.UnlockLocationTime = 0;
			LocalStorage.Save();
			this.UpdateLevelChips();
        }
    }


    internal void SetVisible(bool visible)
    {
      mapBG.gameObject.SetActive(visible);
        gameObject.SetActive(visible);
        if (!visible)
        {
            IconMove.Instance.gameObject.SetActive(false);
        }
        else
        {
            mapBG.UpdatePosition();
            Globals.gameType = GameType.Map;
        }
    }

    void OnDailyBonusClaimedHandler()
    {
        Main.user.lastBonusAddedTime = Main.GetUnixTime();
        Notifications.SetNotification(Notifications.Type.DAILY_BONUS_RESTORED, 1f);
        LocalStorage.Save();
        
        showDailyBonus = false;
        buttonDailyBonusIdle.gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        // The background is repositioned only when the vertical scroll value changes, not every
        // frame.
        if (this.lastNormalizedPosition != this.scrollRect.normalizedPosition.y) {
          this.lastNormalizedPosition = this.scrollRect.normalizedPosition.y;
          this.mapBG.SetPosition(this.lastNormalizedPosition);
        }
    }

    public void SetFocus(int id)
    {  
        // Clamps id to 1..chip count; chip ids must cover every value in that range or the lookup
        // below returns null.
        if (id == 0)
        {
            id = 1;
        }
        if (this.levelChipsList.Count < id)
        {
            id = this.levelChipsList.Count;
        }
        Transform tr = this.GetLevelChipById(id).transform;
        // Centres the chip in the view. A chip at y 2500 on a background 5000 high, with a map
        // picture 6000 high and a view 1280 high, gives -3000 + 640 = -2360, which AlignMap then
        // clamps.
        this.mapPic.rectTransform.anchoredPosition = new Vector2(this.mapPic.rectTransform.anchoredPosition.x, 
          -tr.localPosition.y / this.mapBG.sizey * this.mapPic.rectTransform.sizeDelta.y + this.scrollView.rectTransform.sizeDelta.y/2);
        AlignMap();
        this.mapBG.SetPosition(this.scrollRect.normalizedPosition.y);
    }
    RectTransform mainRectMap;

    protected void setScale()
    {
        // Scales the whole map so its design width fills the screen; the scroll view is then sized
        // in unscaled units so that, after scaling, it covers the screen exactly.
        float dif = (float)Screen.width / width;

        RectTransform r = gameObject.GetComponent<RectTransform>();

        r.localScale = new Vector3(dif, dif, 1f);

        r = scrollView.GetComponent<RectTransform>();
        r.sizeDelta = new Vector2(Screen.width / dif, Screen.height / dif);
        r.localPosition = new Vector3(r.sizeDelta.x / 2, r.sizeDelta.y / 2, 0);
    }
   
    public void checkDailyBonus()
    {
        // 86400 seconds is one day since the last claim.
        if (Main.GetUnixTime() - Main.user.lastBonusAddedTime > 86400)
        {
            if (Main.user.levelsHistory.Count > GameConfig.SHOW_DAILY_BONUS)
            {
                buttonDailyBonusIdle.gameObject.SetActive(true);
                // Removing before adding keeps a single click handler, whatever the number of
                // calls.
                buttonDailyBonusIdle.onClick.RemoveListener(ShowDailyBonus);
                buttonDailyBonusIdle.onClick.AddListener(ShowDailyBonus);
            }
            showDailyBonus = true;
        }
        else
        {
            buttonDailyBonusIdle.gameObject.SetActive(false);
            showDailyBonus = false;
            // Schedules the restored notice for the rest of the day: a bonus claimed 20000 seconds
            // ago gives 66400 seconds.
            Notifications.SetNotificationTime(Notifications.Type.DAILY_BONUS_RESTORED, 86400 - (Main.GetUnixTime() - Main.user.lastBonusAddedTime));
        }
    }
    public void CheckEpisodes()
    {
        int episodeIndex=episodeEndLevels.IndexOf(Main.user.levelsHistory.Count);
        // Only when a lock timer is running (UnlockLocationTime not 0) and the played count equals
        // an episode's last level. With secondToOpen 3600 and 1000 seconds elapsed, the notice is
        // set 2600 seconds ahead.
        if (Main.user.UnlockLocationTime != 0 && episodeIndex >= 0 && episodesInfo.Count > episodeIndex)
        {
            Notifications.SetNotificationTime(Notifications.Type.CONTENT_LOCKER_OPEN, episodesInfo[episodeIndex].GetSecondToOpen - (Main.GetUnixTime() - Main.user.UnlockLocationTime));
        }
    }
}
