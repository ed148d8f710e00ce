/*
 * Runs the expandable settings menu on the menu button. Clicking it plays the open or close
 * animation, and the animator's AnimationOff event turns the animator off again and hides the
 * buttons once closed. While open, Update closes the menu on a press over any UI outside the menu.
 * The sound and music buttons flip the user's settings and swap icons, and the other buttons open
 * Facebook login or logout and the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    public Button buttonMenu;
    public GameObject all_Button;
    public Sprite[] soundIcons;
    public Sprite[] musicIcons;
    public Button buttonSound;
    public Button buttonMusic;
    public Button buttonFB;
    public Button buttonExit;
	/// <summary>
	/// Whether the menu is expanded; read by ClickMenu, Update and AnimationOff.
	/// </summary>
	private bool open = false;
	private Animator mainAnimator;

    private void Awake()
    {
		this.mainAnimator = this.buttonMenu.GetComponent<Animator> ();
		
        this.buttonMenu.onClick.AddListener(this.ClickMenu);
        this.buttonSound.onClick.AddListener(this.ClickSound);
        this.buttonMusic.onClick.AddListener(this.ClickMusic);
        this.buttonFB.onClick.AddListener(this.ClickFB);
		this.buttonExit.onClick.AddListener (this.ClickExit);
		// Buttons start hidden until OpenSettings activates them.
		all_Button.SetActive (false);

    }

    private void ClickMenu()
    {
		if (this.open == true) {
			this.CloseSetting ();
		} else {
			this.OpenSettings ();
		}
    }

    public void UpdateIcons()
    {
        // Index 1 is the "on" icon, so each icon array needs two sprites.
        int iconIndex = Main.user.SoundSettings ? 1 : 0;
        this.buttonSound.GetComponent<Image>().sprite = this.soundIcons[iconIndex];
        iconIndex = Main.user.MusicSettings ? 1 : 0;
        this.buttonMusic.GetComponent<Image>().sprite = this.musicIcons[iconIndex];
    }

	/// <summary>
	/// Закрывает через анимацию
	/// Запускается только из меню.
	/// </summary>
	public void CloseSetting() 
	{
			// The buttons stay active until the animation calls AnimationOff.
			this.mainAnimator.enabled = true;
			open = false;
			this.mainAnimator.Play ("SettingsClose");
		

	}

	public void HardClose()
	{
		// The level HUD's menu may be closed before it has woken (Awake), so the animator is looked up here.
		this.buttonMenu.GetComponent<Animator>().enabled = false;
		open = false;
		var RectTransformButton = all_Button.GetComponent<RectTransform>();
		// Jumps straight to the closed position without animating, and leaves all_Button active.
		RectTransformButton.anchoredPosition = new Vector2 (RectTransformButton.anchoredPosition.x,-185f);

	}
	/// <summary>
	/// начинает раскрывать через анимацию
	/// Запускается только из меню
	/// </summary>
	private void OpenSettings() 
	{
		// Activated before the animation plays so the opening is visible.
		this.all_Button.SetActive (true);
		this.mainAnimator.enabled = true;
		open = true;
		this.mainAnimator.Play ("settingsButton");

	}


  

    private void ClickFB()
    {
		// A logged-in player gets the logout dialog; otherwise the login click is logged as coming
		// from "settings" before logging in.
		if (FB.IsLoggedIn){
			FacebookLogout.Instance.InitInfo();
		}
        else{

			EventAnalysis.facebookController.currentPlace = "settings";
			EventAnalysis.flurryController.Events(EventAnalysis._FBConnect_Click,"level",  (Main.user.levelsHistory.Count+1).ToString (), "place", "settings" );
		   FacebookInterface.Instance.Login();
        }
    }


    void Update()
    {
		//prerender, закрытие настроек нажатием в любое место 
		if(this.open == true)
		{
			// Only a press over a UI element can close the menu, and it does unless the selected
			// object sits under the menu button. No selection also closes it.
			if(Input.GetMouseButtonDown(0) == true)
				if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
				{
					if ((UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)||
						(!(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.IsChildOf (this.buttonMenu.transform))))
						this.CloseSetting ();
				} 
		}

     }


    private void ClickSound()
	{
        // Flips the setting, then shows the icon for the new state, as UpdateIcons does.
        Main.user.SoundSettings = !Main.user.SoundSettings;
        int iconIndex = Main.user.SoundSettings ? 1 : 0;
        this.buttonSound.GetComponent<Image>().sprite = this.soundIcons[iconIndex];
    }

    private void ClickMusic()
    {
        Main.user.MusicSettings = !Main.user.MusicSettings;
        int iconIndex = Main.user.MusicSettings ? 1 : 0;
        this.buttonMusic.GetComponent<Image>().sprite = this.musicIcons[iconIndex];
    }
    private void ClickExit()
    {
        LevelExit.Instance.InitInfo();
    }

	/// <summary>
	/// событие из аниматора, выключает анимацию. Чтоб можно всегда можно было поменять музыку. 
	/// </summary>
	public void AnimationOff()
	{
		// Turning the animator off stops it from holding the button positions; the buttons are
		// hidden only if the menu ended closed.
		this.mainAnimator.enabled = false;
		if(!open)
			this.all_Button.SetActive(false);
	}


}
