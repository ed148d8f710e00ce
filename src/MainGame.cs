/*
 * Runs the landscape in-game HUD: score text, star reveals, a three-segment progress bar,
 * finish-line icons, the ruby count, a paged column of task boosters and a column of bubble
 * boosters with coloured bubble icons. Awake finds child objects by path, stores the singleton and
 * subscribes handlers to shot, ruby, score, finish-line, initialization, screen-size and
 * localization events. OnGameInitializedHandler then resets the HUD for the level: it hands the
 * star thresholds to SetStars and rebuilds both booster columns. SetScore skips the progress bar
 * while maxScores is zero, so SetStars has to run before it. OnScreenSizeChanged rescales the HUD
 * and shows it only in landscape once the game has started.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

public class MainGame : Dialog
{
	public GameObject scoreStarPrefab;

	public GameObject info;
	public GameObject stars;
	public Image progress;
	public Text tfScoreNum, tfScore;

	public Image[] items;
	public Sprite[] typeIco;

	public Image icoLevel;

	public GameObject scoresStarsObject;

	public SettingsMenu menu;

	public GameObject boosters;
	public GameObject boostersBubble;
	public Image boostersHolder;
	public Image boostersBubbleHolder;

	public GameObject boosterBgSmall;

	float boostersOrigY;

	static MainGame _instance;

	public GameObject boosterPrefab;
	public GameObject BubblePrefab;

	public Button SwapBubble;
	public Image ico_swap;
	/// <summary>
	/// b_list holds the task-booster icons that UpdatePage shows three at a time; activate_list
	/// holds the bubble-booster icons that GetActivateBooster searches.
	/// </summary>
	private List<BoosterIcon> b_list = new List<BoosterIcon>(); 
	private List<BoosterIcon> activate_list = new List<BoosterIcon>(); 
	public Button NextBoost,PreviusBoost;
	public Text countRubins;
	/// <summary>
	/// Pages are 1-based, with three boosters per page.
	/// </summary>
	private int countPage;
	private int currentPage;

	public static MainGame Instance
	{
		get
		{
			// Awake also assigns _instance, so this lazy path only runs if Instance is read before
			// Awake.
			if (null == _instance)
				SetInstance(out _instance);
			return _instance;
		}
	}

	public List<GameObject> starsList = new List<GameObject>();

	public List<GameObject> shadow;


	public override void Awake()
	{

		this.animatedShow = false;

		info = transform.FindChild("info").gameObject;

		stars = info.transform.FindChild("stars").gameObject;
		// Finds ScoreStar_1 to ScoreStar_3, so starsList index 0 to 2 lines up with the
		// scoresStars threshold index used in SetScore.
		for (int i = 1; i < 4; i++)
		{
			GameObject star = stars.transform.FindChild("ScoreStar_" + i).gameObject;

			starsList.Add(star);
		}

		progress = info.transform.FindChild("progress").gameObject.GetComponent<Image>();

		tfScoreNum = info.transform.FindChild("scores/tfScoresNum").gameObject.GetComponent<Text>();
		tfScore = info.transform.FindChild("scores/tfScores").gameObject.GetComponent<Text>();

		boosters = transform.FindChild("boosters").gameObject;
		boostersHolder = boosters.transform.FindChild("boostersHolder").GetComponent<Image>();

		boostersBubble = transform.FindChild("boostersBubble").gameObject;
		boostersBubbleHolder = boostersBubble.transform.FindChild("boostersBubbleHolder").GetComponent<Image>();

		_instance = this;

		NextBoost.onClick.AddListener(NextPick);
		PreviusBoost.onClick.AddListener(PreviusPick);
		SwapBubble.onClick.AddListener(clickSwapBubble);
		LevelManager.Instance.shotManager.shotAction+=UpdateColor;
		GameEvents.RubyChange+=SetRubyins;

		dialogName = GetType().Name;

		setMenuScale();
		setPosition();

		SetShadow(false);

		progress.fillAmount = 0;
		RectTransform rt = boosters.GetComponent<RectTransform>();
		boostersOrigY = rt.position.y;

		FieldEvents.UpdateFinishLine+=SetFinalLine;
		GameEvents.OnScoresChange += SetScore;
		GameEvents.OnGameInitialized += OnGameInitializedHandler;
		GameEvents.OnScreenSizeChanged+=OnScreenSizeChanged;
		// Applies the current screen size once, because the event only fires on later changes.
		OnScreenSizeChanged();

		GameEvents.OnLocanizationChanged+=UpdateLocalization;
		UpdateLocalization();
	}

	public void SetBoosterInfo(bool visible, string text = "")
	{

	}
	public void SetRubyins(int count){
		countRubins.text = count.ToString();

	}
	/// <summary>
	/// Turns on the dim overlays while a booster is active. UnsetActivatedBooster turns them off
	/// and moves the booster's icon back under boostersHolder.
	/// </summary>
	internal void SetActivatedBooster(Booster booster)
	{
		SetShadow(true);
		FieldBackground.instance.SetShadow(true);
	}

	internal void UnsetActivatedBooster(Booster booster)
	{
		booster.item.transform.SetParent(boostersHolder.transform);
		SetShadow(false);
		FieldBackground.instance.SetShadow(false);
	}
	public void UpScroll(){
		GameAreaPlay.Instance.Scroll(1);
	}
	public void DownScroll(){
		GameAreaPlay.Instance.Scroll(-1);
	}

	/// <summary>
	/// The first count items get typeIco[0] and the rest get typeIco[1]. For example, count 2 with
	/// 5 items gives two of the first sprite and three of the second. Count 0 gives every item the
	/// second sprite.
	/// </summary>
	public void SetFinalLine(int count){
		for(int i = 0; i < items.Length; i++){
			if(i<count){
				items[i].sprite = typeIco[0];
			}else{
				items[i].sprite = typeIco[1];
			}
		}
	}

	public void UpdateLocalization()
	{
		tfScore.text = Localization.t ("info_game_score");
	}

	void OnGameInitializedHandler()
	{
		SetBoosterInfo(false, string.Empty);

		//Boosters
		GameConfig.ShowFirstBoost = true;
		GameConfig.ShowSecondBoost = true;
		SetRubyins(Main.user.ruby);
		FieldBackground.instance.SetEpisodeBG ();

		SetFinalLine (0);

		// The third threshold is passed as the maximum, so reaching it fills the bar.
		Instance.SetStars(Level.Instance.current.scoresStars, Level.Instance.current.scoresStars[2]);

		SoundCollection.PlayMusic(SoundEffects.INGAME_MUSIC);

		menu.UpdateIcons();

		UpdateBoostersInfo();
		UpdateBubbleInfo();

		// Runs the layout and visibility check again, so the HUD matches the state after
		// initialization.
		OnScreenSizeChanged();
	}
	void setMenuScale(){
		Transform popupBG = gameObject.transform.FindChild("popupBG");
		Image bg = popupBG.gameObject.GetComponent<Image>();
		int popupWidth = (int)bg.rectTransform.sizeDelta.y;
		// Horizontal offset of the booster holders. At 16:9 (aspect 1.778), screenExtension is
		// 0.418 and the offset is 0.418*1.778*100 ≈ 74, which places boostersHolder at about
		// x=-124 and the bubble holder at about x=124.
		float screenExtension = (((float)Screen.width) / Screen.height) - 1.36f;
		boostersHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50-screenExtension*((float)Screen.width/(float)Screen.height)*100, -20);
		boostersBubbleHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(50+screenExtension*((float)Screen.width/(float)Screen.height)*100, -20);

		// Scales the popup so its design height fills the screen. The popup's sizeDelta is then
		// divided by the same scale, so it still covers the full screen width.
		float scale = (float)Screen.height / popupWidth;

		RectTransform popup = gameObject.GetComponent<RectTransform>();
		popup.localScale = new Vector3(scale, scale, 1.0f);
		popup.sizeDelta = new Vector3(Screen.width / scale, Screen.height / scale);

		float screenRatio = (float)Screen.width / Screen.height;
		float scaleReal = scale;
		float downpedestal = 0.81f;
		float uppedestal = 1.32f;
		float downscale = 0.95f;
		float upscale = 1.50f;

		// For aspects up to 1.5, shrinks the popup further. The extra factor runs linearly from
		// 0.81 at aspect 1.32 to 0.95 at aspect 1.5. At 4:3 (1.333), ratio is about 0.074, which
		// gives a factor of about 0.82. Above 1.5 this extra factor is not applied.
		if(screenRatio<=1.5f){
			float ratio = (screenRatio - uppedestal) / (upscale-uppedestal);
			scaleReal = downpedestal + (downscale-downpedestal) * ratio;
			popup.localScale = new Vector3(scale*scaleReal, scale*scaleReal, 1.0f);
			popup.sizeDelta = new Vector3(Screen.width / (scale*scaleReal), Screen.height / (scale*scaleReal));
		}

	}

	void setPosition()
	{
		RectTransform popup = gameObject.GetComponent<RectTransform>();
		popup.position = new Vector3(0, 0, 0);

		if (Globals.ShowAnimation)
		{
			// The coroutine runs on LevelManager, so it does not depend on this HUD object being
			// active.
			LevelManager.Instance.StartCoroutine(ShowAnimation());
		}
		else
		{
			boosters.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 00);
			info.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, -75);
		}

	}

	/// <summary>
	/// Sets the same positions as the non-animated branch. It then waits one frame and clears
	/// Globals.ShowAnimation, so later calls take the direct branch.
	/// </summary>
	IEnumerator ShowAnimation()
	{
		RectTransform boostRect = boosters.GetComponent<RectTransform>();
		RectTransform infoRect = info.GetComponent<RectTransform>();

		infoRect.anchoredPosition = new Vector2(-150, -75);
		boostRect.anchoredPosition = new Vector2(0, 00);

		yield return null;

		Globals.ShowAnimation = false;
	}

	public void SetScore()
	{
		for(int i=0; i<Level.Instance.current.scoresStars.Length; i++){
			// The activeSelf check stops a star that is already shown from replaying its animation
			// and sound on later score changes.
			if(Level.Instance.Score>=Level.Instance.current.scoresStars[i] && !starsList[i].transform.FindChild ("star").gameObject.activeSelf){
				starsList[i].transform.FindChild ("star").gameObject.SetActive (true);
				starsList[i].transform.FindChild ("star").gameObject.GetComponent<Animator>().SetTrigger("play");
				SoundControl.playSound(SoundEffects.STAR_REACHED);
			}
		}
		tfScoreNum.text = Level.Instance.Score.ToString();
		// Each star segment fills a third of the bar. With thresholds 1000, 2000 and 4000, a score
		// of 500 gives 500/1000*0.33 = 0.165. A score of 3000 gives 0.66 + (1000/2000)*0.33 =
		// 0.825.
		if(maxScores!=0){
			if (Level.Instance.Score < scoresLevels[0])
			{
				progress.fillAmount = (float)Level.Instance.Score / (float)scoresLevels[0]*0.33f;
			}
			else if (Level.Instance.Score < scoresLevels[1])
			{
				progress.fillAmount = 0.33f+(((float)Level.Instance.Score-(float)scoresLevels[0])/((float)scoresLevels[1]-(float)scoresLevels[0])*0.33f);
			}
			else if (Level.Instance.Score < scoresLevels[2])
			{
				progress.fillAmount = 0.66f+(((float)Level.Instance.Score-(float)scoresLevels[1])/((float)scoresLevels[2]-(float)scoresLevels[1])*0.33f);
			}
			else
			{
				progress.fillAmount = 1 ;
			}
			progress.fillAmount = Mathf.Clamp(progress.fillAmount, 0, 1); 
		}
	}

	public void SetMoves()
	{
	}

	public void SetTimer()
	{
	}
	long[] scoresLevels;
	public long maxScores;

	public void SetStars(long[] scoresStars, long max)
	{
		// Keeps the thresholds that SetScore interpolates between. It also hides every star, so a
		// new level starts with no stars shown.
		scoresLevels = scoresStars;
		maxScores = max;

		float[] scores = new float[]{(float)scoresStars[0]/(float)maxScores, (float)scoresStars[1]/(float)maxScores, (float)scoresStars[2]/(float)maxScores};
		RectTransform rect = progress.GetComponent<RectTransform>();
		float leftX = rect.rect.x;
		float rightX = rect.rect.x + rect.rect.width;

		for (int i = 0; i < Level.Instance.current.scoresStars.Length; i++)
		{
			starsList[i].transform.FindChild ("star").gameObject.SetActive (false);

		}
	}

	void UpdatePage()
	{
		// Page p shows indices (p-1)*3 to (p-1)*3+2. For example, with 7 boosters there are 3
		// pages, and page 3 shows only index 6.
		int firstId = 0;
		if (currentPage != 1)
		{
			firstId = (currentPage-1)*3;
		}
		int lastId = firstId + 2;



		for(int i=0;i<b_list.Count;i++){
			if ((i < firstId) || (i > lastId))
			{
				b_list[i].gameObject.SetActive(false);
			}else{
				b_list[i].gameObject.SetActive(true);
			}
		}

		// Next is hidden on the last page and Previous on the first. Both are hidden when there
		// are no boosters.
		NextBoost.gameObject.SetActive(b_list.Count > 0 ? currentPage != countPage : false);
		PreviusBoost.gameObject.SetActive(b_list.Count > 0 ? currentPage != 1 : false);
		
	}

	void NextPick()
	{
		// Keeps currentPage within 1 to countPage.
		currentPage = currentPage<countPage?currentPage+1 : countPage;
		
		UpdatePage();
	}
	void PreviusPick()
	{
		currentPage = currentPage>1? currentPage-1 : 1;

		UpdatePage();
	}
	void clickSwapBubble(){
		LevelManager.Instance.shotManager.SwapBubble();

	}
	/// <summary>
	/// Called on each shot event to tint the swap icon with the next bubble's colour.
	/// </summary>
	void UpdateColor(){
		ico_swap.color = LevelManager.Instance.shotManager.NextBubbleColor;
	}
	//Updating Boosters Count and Icons
	public void UpdateBoostersInfo()
	{
		List<Booster> booster_list = Booster.GetUnlockedBoosters(Level.Instance.current.taskType);

		ico_swap.color = LevelManager.Instance.shotManager.NextBubbleColor;

		// Rounds up, so 4 boosters give 2 pages and 0 boosters give 0 pages.
		countPage = (int)Mathf.Ceil(booster_list.Count / 3f);
		currentPage = 1;

		if (countPage>1)
		{
			NextBoost.gameObject.SetActive(countPage > 1);
			PreviusBoost.gameObject.SetActive(countPage > 1);
		}

		b_list.Clear();
		// Destroys the previous icons before rebuilding, so repeated initialization does not stack
		// duplicates.
		foreach (Transform trans in boostersHolder.transform){
			BoosterIcon bottomb = trans.GetComponent<BoosterIcon>();
			if(bottomb!=null){
				bottomb.DestroyObject();
			}


		}
		int i = 0; 
		foreach (Booster b in booster_list)
		{
			GameObject btnManager = GameObject.Instantiate(boosterPrefab);
			RectTransform rect = btnManager.GetComponent<RectTransform>();
			BoosterIcon BI = btnManager.GetComponent<BoosterIcon>();

			btnManager.transform.SetParent(boostersHolder.transform);
			// Because i wraps every three boosters, each page reuses the same three slots at y =
			// -90, 30 and 150.
			rect.anchoredPosition = new Vector3(-4, -90 + i * 120);
			rect.localScale = new Vector3(1.25f, 1.25f, 1.25f);
			
			BI.booster = b;
			// Links the booster back to its icon, which UnsetActivatedBooster uses to reparent it.
			b.item = BI; 

			BI.Initialize();

			// Boosters that are not allowed for this level's task type stay visible but are
			// deactivated, with their animation stopped.
			if (!b.AllowedOnLevel(Level.Instance.current.taskType))
			{
				BI.Deactivate();
				BI.boosterIcon.GetComponent<Animator>().enabled = false; 
			}
			b_list.Add(BI);
			
			i++;
			if (i == 3) i = 0;
		}
		// UpdatePage sets the final visibility of the icons and arrows, overriding the arrow state
		// set above.
		UpdatePage();
	}
	public void UpdateBubbleInfo()
	{
		List<Booster> bubbles_list = Booster.GetUnlockedBubble(true);

		// Clears both the bubble-booster icons and the coloured bubble icons from the previous
		// build.
		foreach (Transform trans in boostersBubbleHolder.transform)
		    Destroy(trans.gameObject);

		activate_list.Clear();
		for(int i=0; i<bubbles_list.Count; i++){
			GameObject btnManager = GameObject.Instantiate(boosterPrefab);
			RectTransform rect = btnManager.GetComponent<RectTransform>();
			BoosterIcon BI = btnManager.GetComponent<BoosterIcon>();
			
			btnManager.transform.SetParent(boostersBubbleHolder.transform);
			rect.anchoredPosition = new Vector3(0, 20 + i * 80);
			rect.localScale = new Vector3(1f, 1f, 1f);
			
			BI.booster = bubbles_list[i];
			bubbles_list[i].item = BI; 
			
			BI.Initialize(); 
			
			
			
			
			activate_list.Add(BI);



			// Disables a bubble booster when none are left, or when it needs more levels than the
			// levelsHistory count.
			if (bubbles_list[i].count == 0 || bubbles_list[i].levelNeed > Main.user.levelsHistory.Count)
			{
				BI.DisableBooster();
			}
		}
		// Adds four coloured bubble icons at y = -325, -245, -165 and -85, one for each of the
		// first four GBB.COLORS.
		for(int i=0;i<4;i++){
			GameObject btnManager = GameObject.Instantiate(BubblePrefab);
			RectTransform rect = btnManager.GetComponent<RectTransform>();
			BubbleIcon BI = btnManager.GetComponent<BubbleIcon>();
			
			btnManager.transform.SetParent(boostersBubbleHolder.transform);
			rect.anchoredPosition = new Vector3(0, -325 + i * 80);
			rect.localScale = new Vector3(1f, 1f, 1f);
			
				
			BI.Init(GBB.COLORS[i]);
		}
	}


	/// <summary>
	/// Linear search of the bubble boosters built by the last UpdateBubbleInfo call. Returns null
	/// when no icon has that booster id.
	/// </summary>
	public BoosterIcon GetActivateBooster(int Id){
		foreach (BoosterIcon BI in activate_list)
		{
			if (BI.booster.id == Id) return BI;
		}
		return null;
	}
	

	public void HideGame()
	{
	}

	public void SetShadow(bool visible)
	{
	}

	public override void OnScreenSizeChanged()
	{
		setMenuScale();
		setPosition();
		try
		{

			if (StatusBar.Instance.isGameStarted)
			{
				// The HUD is active only in landscape once the game has started, and hidden
				// otherwise.
				gameObject.SetActive(Screen.width > Screen.height);
				// Sound or music may have been switched in the portrait HUD's menu.
				menu.UpdateIcons();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		catch (Exception)
		{}
	}

	
}
