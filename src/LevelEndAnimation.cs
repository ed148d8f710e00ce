/*
 * Plays the end-of-level banner: a win message, or a lose message whose wording depends on the
 * failure reason. A SimpleTimer then calls AnimationEnd, which notifies TaskManager once and hides
 * the dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelEndAnimation : Dialog {

	private static LevelEndAnimation _instance;
	public Image popupBG;
	private RectTransform rect;
	public float animationPosition;
	/// <summary>
	/// This flag guards AnimationEnd so that TaskManager.OnAnimationEnd runs once per shown
	/// animation.
	/// </summary>
	public bool animationPlaying;

	public GameObject WinGO, LoseGO;
	public Text tf_lose, tf_win;

	public static LevelEndAnimation Instance{
		get{
			if (_instance == null) {
				SetInstance(out _instance);
			}
			return _instance;
		}
	}
	public override void Awake(){
		_instance = this;
		rect = transform.GetComponent<RectTransform>();

		base.Awake ();
		OnScreenSizeChanged ();
		GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
		animationPlaying = false;

		setCenterPos ();
		setScale ();
	}

	public void UpdateLocalization() {

	}

	/// <summary>
	/// A win hides after a delay of 2.4. A loss hides after 2.5, or after 1.5 with an empty text
	/// for LevelFailedType.None, the reason LevelExit passes. Only a loss calls
	/// FieldEvents.LevelComplite(false) and fades in the reason text.
	/// </summary>
	internal void InitInfo(bool win, LevelFailedType why = LevelFailedType.NoBalls){
		if (win) {
			tf_win.text = Localization.t("level_well_done");
			gameObject.SetActive(true);
			animationPlaying = true;
			WinGO.SetActive(true);
			LoseGO.SetActive(false);
			SimpleTimer.SetTimeout(AnimationEnd, 2.4f);
		} else {
			gameObject.SetActive(true);
			animationPlaying = true;
			FieldEvents.LevelComplite(false);
			WinGO.SetActive(false);
			float LoseTimer = 2.5f;
			LoseGO.SetActive(true);
			switch (why) {
			case LevelFailedType.NoBalls: tf_lose.text = Localization.t("level_failed_reson_bubble"); break;
			case LevelFailedType.TouchDeath: tf_lose.text = Localization.t("level_failed_reson_death"); break;
			case LevelFailedType.Explosion: tf_lose.text = Localization.t("level_failed_reson_bomb"); break;
			case LevelFailedType.NoScore: tf_lose.text = Localization.t("level_failed_reson_score"); break;
			case LevelFailedType.None: tf_lose.text = string.Empty; LoseTimer = 1.5f; break;
			}
			StartCoroutine (AnimationText());
			SimpleTimer.SetTimeout(AnimationEnd, LoseTimer);
		}
	}

	/// <summary>
	/// Always hides, even when called again after the flag is already cleared.
	/// </summary>
	public void AnimationEnd()
	{
		if (animationPlaying) {
			animationPlaying = false;
			TaskManager.OnAnimationEnd();
		}
		gameObject.SetActive(false);
		DialogManager.HideDialog(this);
	}

	/// <summary>
	/// Alpha rises by twice the frame time, so the fade takes about half a second. It is set to
	/// exactly 1 at the end because the last step can overshoot.
	/// </summary>
	IEnumerator AnimationText(){
		float alpha = 0;
		Color c = tf_lose.color;
		while (alpha < 1) {
			alpha += Time.deltaTime * 2;
			c.a = alpha;
			tf_lose.color = c;
			yield return null;
		}
		c.a = 1;
		tf_lose.color = c;
	}

	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
		_instance = null;
		base.DestroyDialog();
	}
}
