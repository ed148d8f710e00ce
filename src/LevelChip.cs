/*
 * Drives one level marker on the map. Awake, run once and also on demand through Initialize,
 * caches children, hides the green chip, both avatar holders and the new-level animation, and
 * subscribes to Facebook connect and map scroll; Initialize then writes the level number into the
 * label and its four shadows. UpdateChip, rerun on every connect, picks a look from
 * levelsHistory.Count: completed with stars, next playable level, next level behind a locked
 * episode, or a future level. Pressing and releasing over an enabled chip opens LevelStart unless
 * a dialog or GUI is in the way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
 * Level chip on map
 */
public class LevelChip : MonoBehaviour{

	public static Dictionary<int, string> testUsers = new Dictionary<int, string>();
	
	// references
    public Transform rect;
	public TextMesh textFieldLevelId;
	
	public TextMesh textFieldShadow_1;
	public TextMesh textFieldShadow_2;
	public TextMesh textFieldShadow_3;
	public TextMesh textFieldShadow_4;

	public SpriteRenderer levelChip;
	
	public GameObject stars;

	public SpriteRenderer iconHolder;
	public SpriteRenderer icon;
	
	public SpriteRenderer FriendHolder;
	public SpriteRenderer friendicon; // friend icon
	
	public SpriteRenderer chipBlue;
	public SpriteRenderer chipGreen;

	public SpriteRenderer newLevelAnimation;

	public SpriteRenderer[] starsList;

	// level data
	public int id;

	public Sprite noAvatar;

	public bool awaked;

	/*
	 * check mouse click state
	 */
	private bool pick;

	/*
	 * chip position relative to map
	 */
	private float positionProcent;

	private GameObject mainGO;

	/// <summary>
	/// Cleared by SetEnabled(false) and checked in OnMouseUp, so a desaturated chip cannot open its
	/// level.
	/// </summary>
	private bool interactible = true;
	
	void Awake() {
		if (awaked) return;
		awaked = true;
        rect = transform;
		mainGO = gameObject;
		stars = transform.FindChild("stars").gameObject;
		textFieldLevelId =  transform.FindChild("textFieldLevelId").GetComponent<TextMesh>();

		starsList = new SpriteRenderer[] {
			stars.transform.FindChild("star1").GetComponent<SpriteRenderer>(), 
			stars.transform.FindChild("star2").GetComponent<SpriteRenderer>(), 
			stars.transform.FindChild("star3").GetComponent<SpriteRenderer>()
		};

		chipGreen.gameObject.SetActive (false);
		iconHolder.gameObject.SetActive (false);
		FriendHolder.gameObject.SetActive (false);
		FacebookController.onConnectSuccess += onConnectSuccess;
		newLevelAnimation.gameObject.SetActive(false);
		// Fraction of the map height compared with the scroll value in UpdateState, e.g.
		// localPosition.y 30 with MAP_SIZE 100 gives 0.3.
		positionProcent = rect.localPosition.y / GameConfig.MAP_SIZE;
		// Like the connect handler above, this subscription is removed in OnDestroy.
		GameEvents.ScrollMap += UpdateState;

	}

	void OnDestroy() {
		FacebookController.onConnectSuccess -= onConnectSuccess;
		GameEvents.ScrollMap -= UpdateState;
	}

	/// <summary>
	/// Awake is called here because Unity does not run Awake on an object that starts inactive, and
	/// the fields below need the cached children.
	/// </summary>
	public void Initialize(int id) {
		if (!awaked) {
			Awake ();
		}
		this.id = id;
		textFieldLevelId.text = id.ToString ();
		textFieldShadow_1.text = textFieldLevelId.text;
		textFieldShadow_2.text = textFieldLevelId.text;
		textFieldShadow_3.text = textFieldLevelId.text;
		textFieldShadow_4.text = textFieldLevelId.text;
	}

	public void onConnectSuccess() {
		UpdateChip ();
	}

	void OnMouseEnter() {
		pick = true;
	}

	void OnMouseExit() {
		pick = false;
	}

	/// <summary>
	/// Same 0.08 window as the episode markers: a chip at 0.3 stays active only for camera values
	/// between 0.22 and 0.38.
	/// </summary>
	void UpdateState(float cameraPosition) {
		if (Mathf.Abs(cameraPosition - positionProcent) < 0.08f) {
			if (!mainGO.activeInHierarchy) {
				mainGO.SetActive(true);
			}
		} else {
			if (mainGO.activeInHierarchy) {
				mainGO.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Open dialogs, leaving the map, GUI use or a hidden window all block the click; pick requires
    /// the pointer to still be over the chip, and clearing it stops a second release from reopening
    /// without a new enter.
    /// </summary>
    void OnMouseUp() {
        if (DialogManager.showList.Count > 0) {
            return;
        }
		if (!GameConfig.OnMap || GBB.UseGUI || Dialog.HideWindow){
			return;
		}
		if (interactible && pick) {
			OpenNewLevel (); // Open new level
			pick = false;
		}
	}

	private void UpdateIcon(LevelInfo info){
		if (Main.user.isLoggedOn) {
			// The player's own photo goes on the next level to play: with 12 levels completed that
			// is chip 13, and only if its episode is the first or the previous episode is
			// unlocked.
			if (id == Main.user.levelsHistory.Count + 1 && (Main.user.unlockedEpisodes.Contains (info.episodeId - 1) || info.episodeId == 1)) {
				{
					iconHolder.gameObject.SetActive (true);
					FacebookInterface.Instance.LoadImage (
						FacebookInterface.MYSELF,
						icon
					);
				}
			} else {
				iconHolder.gameObject.SetActive (false);
                // Other chips look up a friend by id - 1 and show that friend's photo, or hide the
                // friend holder when none is found.
                ServerEntity targetSID = ServerData.GetEntityByLevel(id-1); 
				if (targetSID != null) {
					if (iconHolder != null) {
						FriendHolder.gameObject.SetActive (true);
						FacebookInterface.Instance.LoadImage (
							targetSID.sid,
							friendicon
						);
					}
				} else {
					if (iconHolder != null) {
						FriendHolder.gameObject.SetActive (false);
					}
				}
			}
		} else {
				// Logged out, the default avatar is shown at scale 1.8 under the same next-level
				// rule, and friend photos are always hidden.
				if (icon != null) {
                    icon.sprite = noAvatar;
                    icon.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);

					if (id == Main.user.levelsHistory.Count + 1 && (Main.user.unlockedEpisodes.Contains (info.episodeId - 1) || info.episodeId == 1)) {
						iconHolder.gameObject.SetActive (true);
					}
				}
				FriendHolder.gameObject.SetActive(false);	
		}
	}

	public void UpdateChip() {
		// Chip ids beyond LEVELS_COUNT are left untouched.
		if (id > GameConfig.LEVELS_COUNT)
			return;

		LevelInfo lInfo = LevelsData.getLevel (this.id);
		UpdateIcon (lInfo);
		// With 5 completed levels, chips 1 to 5 take this branch (their history entry exists at id
		// - 1), chip 6 the next one and chips 7 and up the last one.
		if (Main.user.levelsHistory.Count > id - 1) {

			chipGreen.gameObject.SetActive(false);
			
			int starsCount = Level.Instance.GetStarsCount(Main.user.levelsHistory[id - 1], lInfo);
			for (int i = 0; i < starsList.Length; i++) {
				starsList[i].gameObject.SetActive(i < starsCount);
				
				// Returning from completing this very level, earned stars are hidden and revealed
				// one by one, star i after 0.83 s times i: 0, 0.83 and 1.66 s.
				if (i < starsCount && Map.Instance.fromLevelCompleted && Level.Instance.current != null && Level.Instance.current.id == id) {
					// A per-iteration copy, because the lambda would otherwise capture the shared
					// loop variable i and read its final value.
					int starID = i;
					starsList[i].gameObject.SetActive(false);
					SimpleTimer.SetTimeout(() => {
						starsList[starID].gameObject.SetActive(true);
						starsList[starID].GetComponent<Animator>().enabled = true;
						starsList [starID].GetComponent<Animator> ().SetTrigger ("play");
					}, 0.83f * starID);
				}
			}

			if (Level.Instance.current != null && Level.Instance.current.id == id) {
				// The just-played chip flashes its green layer, which the timer hides again after
				// 0.8 s.
				SimpleTimer.SetTimeout<bool>(chipGreen.gameObject.SetActive, 0.8f, false);
				chipGreen.gameObject.SetActive(true);
				chipGreen.GetComponent<Animator>().enabled = true;
				chipGreen.GetComponent<Animator> ().SetTrigger ("play");
				
			}

			chipBlue.gameObject.SetActive(true);
			chipBlue.color = new Color(chipBlue.color.r, chipBlue.color.g, chipBlue.color.b, chipBlue.color.a);
			SetEnabled(true);
		} else if (Main.user.levelsHistory.Count == id - 1) {
			// The next level is playable only in episode 1 or when the previous episode is
			// unlocked.
			if (Main.user.unlockedEpisodes.Contains(lInfo.episodeId - 1) || lInfo.episodeId == 1) {
				for (int i = 0; i < starsList.Length; i++) {
					starsList[i].gameObject.SetActive(false);
				}
				
				SetEnabled(true);

				// Coming back from finishing level id - 1, the avatar travels from that chip to
				// this one: the old holder is shown, this one hidden and the chip greyed, then
				// after 0.1 s IconMove starts, the arrow jumps here and the chips animate, and 0.8
				// s later the blue layer goes and the chip is coloured again.
				if(Level.Instance.current != null && Level.Instance.current.id == id - 1 && Map.Instance.fromLevelCompleted){
					// levelsHistory[id - 2] is the entry of the level just completed, one before
					// this chip.
					int lvlStars = Level.Instance.GetStarsCount(Main.user.levelsHistory[id - 2], lInfo);
					iconHolder.gameObject.SetActive (false);
					Map.Instance.GetLevelChipById(Level.Instance.current.id).iconHolder.gameObject.SetActive(true);
					DisplayUtils.DesaturateSprite(levelChip);
					SimpleTimer.SetTimeout(() => {
						IconMove.Instance.StartMove(Map.Instance.GetLevelChipById(Level.Instance.current.id));


						Map.Instance.arrowAnimEpisodes.gameObject.SetActive (false);
						Map.Instance.arrowAnim.gameObject.SetActive (true);
						// The arrow sits one unit above the chip and one unit nearer in z.
						Map.Instance.arrowAnim.localPosition = rect.localPosition + new Vector3 (0, 1, -1);
						newLevelAnimation.gameObject.SetActive (true);
						newLevelAnimation.GetComponent<Animator>().enabled = true;
						newLevelAnimation.GetComponent<Animator>().SetTrigger("play");

						chipGreen.gameObject.SetActive (true);
						chipGreen.GetComponent<Animator>().enabled = true;
						chipGreen.GetComponent<Animator>().SetTrigger("out");

						chipBlue.GetComponent<Animator>().enabled = true;
						chipBlue.GetComponent<Animator>().SetTrigger("play");
						SimpleTimer.SetTimeout(() => {
							chipBlue.gameObject.SetActive (false);
							newLevelAnimation.GetComponent<Animator>().enabled = false;
							SetEnabled(true);
						}, 0.8f);
					}, 0.1f);
				} else {
					newLevelAnimation.gameObject.SetActive(true);
					Map.Instance.arrowAnimEpisodes.gameObject.SetActive (false);
					Map.Instance.arrowAnim.gameObject.SetActive (true);
					Map.Instance.arrowAnim.localPosition = rect.localPosition + new Vector3 (0, 1, -1);
					chipGreen.gameObject.SetActive(true);
					chipBlue.gameObject.SetActive(false);
					SetEnabled(true);
				}
			}else{
				newLevelAnimation.gameObject.SetActive(true);
				Map.Instance.arrowAnimEpisodes.gameObject.SetActive(true);
				Map.Instance.arrowAnim.gameObject.SetActive(false);
				// Next level inside a locked episode: the arrow points 100 units above the gate of
				// the previous episode, e.g. a level in episode 3 uses episodes[1].
				Map.Instance.arrowAnimEpisodes.anchoredPosition = Map.Instance.episodes[lInfo.episodeId - 2].GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 100);
				chipGreen.gameObject.SetActive(false);
				chipBlue.gameObject.SetActive(true);
				chipBlue.color = new Color(chipBlue.color.r, chipBlue.color.g, chipBlue.color.b, chipBlue.color.a);
				SetEnabled(false);
			}
		} else {
			// Levels two or more ahead of progress stay greyed and unclickable, without stars.
			newLevelAnimation.gameObject.SetActive(true);
			chipGreen.gameObject.SetActive(false);
			chipBlue.gameObject.SetActive(true);
			chipBlue.color = new Color(chipBlue.color.r, chipBlue.color.g, chipBlue.color.b, chipBlue.color.a);
			SetEnabled(false);
		}
	}

	/// <summary>
	/// The same sequence as the delayed block in UpdateChip, started at once instead of after 0.1
	/// s.
	/// </summary>
	private void PlayUnlockAnimation() {
		IconMove.Instance.StartMove(Map.Instance.GetLevelChipById(Level.Instance.current.id));
		
		
		Map.Instance.arrowAnimEpisodes.gameObject.SetActive (false);
		Map.Instance.arrowAnim.gameObject.SetActive (true);
		Map.Instance.arrowAnim.localPosition = rect.localPosition + new Vector3 (0, 1, -1);
		newLevelAnimation.gameObject.SetActive (true);
		newLevelAnimation.GetComponent<Animator>().enabled = true;
		newLevelAnimation.GetComponent<Animator>().SetTrigger("play");
		
		chipGreen.gameObject.SetActive (true);
		chipGreen.GetComponent<Animator>().enabled = true;
		chipGreen.GetComponent<Animator>().SetTrigger("out");
		
		chipBlue.GetComponent<Animator>().enabled = true;
		chipBlue.GetComponent<Animator>().SetTrigger("play");
		SimpleTimer.SetTimeout(() => {
			chipBlue.gameObject.SetActive (false);
			newLevelAnimation.GetComponent<Animator>().enabled = false;
			SetEnabled(true);
		}, 0.8f);
	}

	/// <summary>
	/// Logs show as an error only when both level numbers match.
	/// </summary>
	private void DebugScreen(object show, int currentLevel, int level) {
		if (currentLevel == level) {
			Debug.LogError(show);
		}
	}

	/// <summary>
	/// Disabling greys the chip, blocks clicks and hides every star; enabling restores colour and
	/// clicks but leaves stars to the caller.
	/// </summary>
	public void SetEnabled(bool enabled) {
		if (!enabled) {
			DisplayUtils.DesaturateSprite(levelChip);
			interactible = false;
            
			for (int i = 0; i < starsList.Length; i++) {
				starsList[i].gameObject.SetActive(false);
			}
		} else {
			interactible = true;
			DisplayUtils.CancelDesaturateSprite(levelChip);
		}
	}
    
	public void OpenNewLevel() {
		LevelStart.Instance.InitInfo (id);
	}
}
