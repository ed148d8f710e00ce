/*
 * Shows a one-time introductory dialog. InitInfo opens it only when the "start_window" preference
 * key is absent, then stores that key so later calls do nothing. Awake wires the continue button
 * to the same close handler as the close button and refreshes the texts whenever localization
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
public class StartGameWindow : Dialog
{
	private static StartGameWindow _instance;
	public static StartGameWindow Instance
	{
		get
		{
			if (_instance == null)
			{
				SetInstance<StartGameWindow>(out _instance);
			}
			return _instance;
		}
	}

	public Text titleText;
	public Text tf_Continue;
	public Text tf_descr_1;
	public Text tf_descr_2;
	
	public Button btnContinue;
	
	public override void Awake()
	{
		_instance = this;
		buttonClose = transform.FindChild("Main/buttonClose").GetComponent<Button>();
		btnContinue.onClick.AddListener(OnBtnCloseClick);
		base.Awake();
		GameEvents.OnLocanizationChanged += UpdateLocalization;
		UpdateLocalization();
	}

	public void InitInfo()
	{
		if(!PlayerPrefs.HasKey("start_window"))
		{
			DialogManager.ShowDialog(this);
			// The key is written right after showing, so the window appears at most once for as
			// long as the stored preferences last.
			PlayerPrefs.SetInt("start_window",1);
		}
	}

	public void UpdateLocalization()
	{
		titleText.text = Localization.t("startpoput_title");
		tf_Continue.text = Localization.t("button_continue");
		
		tf_descr_1.text = Localization.t("startpoput_description_top");
		tf_descr_2.text = Localization.t("startpoput_description_bot");
	}
}
