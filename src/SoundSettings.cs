/*
 * Wires the music and sound on/off buttons and an optional exit-level button. Awake finds the
 * buttons by child name, and a guard flag keeps a second call from adding duplicate listeners.
 * UpdateSoundButtons shows the on or off button of each pair from the user settings and runs on
 * the settings-changed event. A click works out which pair it belongs to from the clicked button's
 * name.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class SoundSettings : MonoBehaviour {
    public Button buttonMusicOn;
    public Button buttonMusicOff;
    public Button buttonSoundOn;
    public Button buttonSoundOff;
        
    public Button buttonOff;
        
    public bool initialized = false;
    
    public bool isIngame = true;
    
    public void Awake()
    {
        // Awake is public and guarded, so calling it by hand before Unity does is harmless.
        if(!initialized)
        {
            initialized = true; 
            
            buttonMusicOn = transform.FindChild("buttonMusicOn").GetComponent<Button>(); 
            buttonMusicOff = transform.FindChild("buttonMusicOff").GetComponent<Button>(); 
            buttonSoundOn = transform.FindChild("buttonSoundOn").GetComponent<Button>(); 
            buttonSoundOff = transform.FindChild("buttonSoundOff").GetComponent<Button>();
            
            buttonMusicOn.onClick.AddListener(OnButtonClick);
            buttonMusicOff.onClick.AddListener(OnButtonClick);
            buttonSoundOn.onClick.AddListener(OnButtonClick);
            buttonSoundOff.onClick.AddListener(OnButtonClick);
            
            GameEvents.OnSoundSettingsChanged += UpdateSoundButtons;
            
            // Only in-game panels have a buttonOff child; with isIngame false it is never looked
            // up.
            if(isIngame)
            {
                buttonOff = transform.FindChild("buttonOff").GetComponent<Button>();
                buttonOff.onClick.AddListener(OnBtnOffClick);
            }
        }
        
    }
    
    void OnBtnExitGameClick()
    {        
        Application.Quit();
    }
    
    void OnBtnOffClick() {
        // The exit popup opens only while the level allows play; otherwise the click does nothing,
        // not even the sound.
        if (!LevelManager.Instance.allowPlay)
        {
            return;
        }
        
		

        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);

        LevelExit.Instance.InitInfo();
    }
	
	// Update is called once per frame
	void Update () {

	}
    
    public void UpdateSoundButtons()
    {
        // Each pair shows exactly one button: the On button when the setting is true, and the Off
        // button otherwise.
        buttonMusicOn.gameObject.SetActive(Main.user.MusicSettings);
        buttonMusicOff.gameObject.SetActive(!Main.user.MusicSettings);
        
        buttonSoundOn.gameObject.SetActive(Main.user.SoundSettings);
        buttonSoundOff.gameObject.SetActive(!Main.user.SoundSettings);
    }
    
    void OnButtonClick()
    {     
    
        // The pressed button is found through the event system's selected object, because all four
        // buttons share this one handler.
        GameObject currentButton = EventSystem.current.currentSelectedGameObject;
        
        if(currentButton.name.Contains("Music"))
        {
            // Names containing "Music" belong to the music pair. The Off button is only visible
            // while the setting is false, so clicking it sets the setting to true, and clicking On
            // sets it to false.
            Main.user.MusicSettings = currentButton.name.Contains("Off");
        }else
        {
            Main.user.SoundSettings = currentButton.name.Contains("Off");
        }
        
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);
        // The change is saved at once, so the choice outlasts a restart.
        LocalStorage.Save(false);
    }
}
