/*
 * Map marker for an episode gate. Awake, reached once through Unity or Initialize thanks to
 * awaked, finds three avatar holders with their icons, the coin animator and the button, hooks the
 * click, Facebook connect and map scroll, and records its vertical spot as a fraction of the
 * scroll area. Scrolling switches the marker on only near the camera position. A click makes it
 * Map's current episode and may ask friends to unlock it; HideClouds fades the clouds once the
 * episode is unlocked.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class EpisodeUnlockItem : MonoBehaviour {

	public List<UnityEngine.UI.Image> avatarImages = new List<UnityEngine.UI.Image>();

	public List<Transform> avatars = new List<Transform>();

	private bool hideClouds;

	public List<SpriteRenderer> clouds;

	public GameObject avatarHolder1;

	public GameObject avatarHolder2;

	public GameObject avatarHolder3;

	public Button button;

    public Animator blowCoins;

    public List<string> sids = new List<string>();

    public int id;

	private bool awaked;

	private float positionProcent;

	private GameObject mainGO;

	void Awake() {
		if (awaked) return;
		awaked = true;
		// Children are found by fixed names (avatar1..3 holding avatarHolder and icon), so list
		// index 0..2 always matches avatar 1..3.
		Transform avatar1 = gameObject.transform.FindChild("avatar1");
		avatars.Add(avatar1.gameObject.transform.FindChild ("avatarHolder"));
		avatarHolder1 = avatars [0].gameObject;
		avatarImages.Add(avatarHolder1.transform.FindChild("icon").GetComponent<Image>());
		
		Transform avatar2 = gameObject.transform.FindChild("avatar2");
		avatars.Add(avatar2.gameObject.transform.FindChild ("avatarHolder"));
		avatarHolder2 = avatars [1].gameObject;
		avatarImages.Add(avatarHolder2.transform.FindChild("icon").GetComponent<Image>());
		
		Transform avatar3 = gameObject.transform.FindChild("avatar3");
		avatars.Add(avatar3.gameObject.transform.FindChild ("avatarHolder"));
		avatarHolder3 = avatars [2].gameObject;
		avatarImages.Add(avatarHolder3.transform.FindChild("icon").GetComponent<Image>());

        blowCoins = transform.FindChild("blowCoins").GetComponent<Animator>();


		button = GetComponent<Button>();
		button.onClick.AddListener(InitInfo);
		// Subscribes once (see awaked) and unsubscribes in OnDestroy.
		FacebookController.onConnectSuccess += OnConnectSuccess;
        mainGO = gameObject;
        GameEvents.ScrollMap += UpdateState;

		RectTransform mainRect = GetComponent<RectTransform>();
		// Maps the centred anchored y into 0..1 of the scroll area, e.g. y = -250 with SCROLL_SIZE
		// 1000 gives (-250 + 500) / 1000 = 0.25.
		positionProcent = (mainRect.anchoredPosition.y + GameConfig.SCROLL_SIZE / 2) / GameConfig.SCROLL_SIZE;
	}

	void OnDestroy() {
		FacebookController.onConnectSuccess -= OnConnectSuccess;
		GameEvents.ScrollMap -= UpdateState;
	}

	/// <summary>
	/// Any successful Facebook connect asks Map to refresh every episode, not only this one.
	/// </summary>
	public void OnConnectSuccess(){
		Map.Instance.UpdateEpisodes ();
	}

	public void Initialize(){
		if (!awaked) {
			Awake();
		}
	}

	void UpdateState(float cameraPosition) {
		// Visible only within 0.08 of the camera fraction, e.g. a marker at 0.25 is on for camera
		// values between 0.17 and 0.33 and turned off elsewhere; the active checks avoid redundant
		// SetActive calls.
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

	public void InitInfo() {
		Map.Instance.currentEpisode = this;
		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
		// episodeEndLevels is indexed from episode 1 at slot 0; the prompt appears only when the
		// completed-level count equals this episode's end level exactly, fewer than three sids are
		// listed and the episode is not unlocked yet.
		if (Main.user.levelsHistory.Count == Map.Instance.episodeEndLevels [id-1]) {
			if(sids.Count != 3 && !Main.user.unlockedEpisodes.Contains(this.id))
				UnlockMoreLevelsAskFriends.Instance.InitInfo();
		}
	}
	
	public void HideClouds() {
		// hideClouds is set right after starting the fades, so later calls do not start them
		// again.
		if (Main.user.unlockedEpisodes.Contains(this.id) && !hideClouds) {
			foreach (SpriteRenderer cloud in clouds) {
				StartCoroutine (AnimationHide (cloud));
			}
			
			hideClouds = true;
		}
	}
	
	/// <summary>
	/// Alpha drops by the frame time, so a fully opaque cloud fades in about one second, after
	/// which the renderer is switched off.
	/// </summary>
	private IEnumerator AnimationHide(SpriteRenderer image) {
		Color color = image.color;
		while (color.a > 0) {
			color.a -= Time.deltaTime;
			image.color = color;
			yield return null;
		}
		image.enabled = false;
	}

    internal void BlowCoins()
    {
        blowCoins.SetTrigger("play");
    }
}
