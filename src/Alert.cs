/*
 * Shows a single error popup with a title, a hint text and an optional retry button. Awake finds
 * the child controls by name and registers itself as the instance. It also subscribes to
 * localization changes, which reset the title and hint to the network-error texts. DestroyDialog
 * unsubscribes and clears the instance. ShowMessage overwrites both texts, shows the retry button
 * only when a callback is given, and opens the dialog through DialogManager.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class Alert : Dialog
{
	public Image popupBG;

	public Text tf_retry;

	private static Alert _instance;

	public static Alert Instance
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

	public static Button buttonRetryIdle;

	public static Text tf_hint;
	public static Text tf_title;

	public override void Awake()
	{
		_instance = this;

		buttonRetryIdle = transform.FindChild("buttonRetryIdle").GetComponent<Button>();

		buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();

		tf_hint = transform.FindChild("tf_hint").GetComponent<Text>();
		tf_title = transform.FindChild("tf_title").GetComponent<Text>();

		base.Awake();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();

	}

	public void UpdateLocalization()
	{
		tf_retry.text = Localization.t("retry");

		tf_hint.text = Localization.t("hint_network_error");
		tf_title.text = Localization.t("title_network_error");

		SoundCollection.PlaySound(SoundEffects.CLICK_BTN);

	}

	public void ShowMessage(string text, string title = "", UnityAction onRetry = null)
	{

		// An empty title falls back to the localized network-error title. Any other title, null
		// included, is written as it is.
		if (title == string.Empty)
		{
			title = Localization.t("title_network_error");
		}
		tf_hint.text = text;
		tf_title.text = title;

		buttonRetryIdle.gameObject.SetActive(onRetry != null);

		// Clears the listeners of earlier calls, so a click runs only the latest callback.
		buttonRetryIdle.onClick.RemoveAllListeners();
		buttonRetryIdle.onClick.AddListener(onRetry);

		DialogManager.ShowDialog(Instance);
	}


	public override void DestroyDialog()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		_instance = null;
		base.DestroyDialog();
	}
}
