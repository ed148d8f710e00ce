/*
 * Loading screen. It picks the landscape or portrait layout, scales it to the screen, records the
 * load start time and shows a one-time first-run message. It then loads MainScene asynchronously
 * while updating the progress bar and text. Update repeats the layout whenever the screen width
 * changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Loader : MonoBehaviour
{
    public Image popupBG;
    public Image vertical;
    public Image progressVert;
    public Text progressTextVect;
    public Image MainProgress;
    public Text firstDiscrp;
    private int screen;
    void Awake()
    {
        // The popupBG layout is used in landscape and the vertical one in portrait.
        bool isVertical = (Screen.width <= Screen.height) ? true : false;
        popupBG.gameObject.SetActive(!isVertical);
        vertical.gameObject.SetActive(isVertical);
        setScale();
        // Start time in whole seconds since the Unix epoch, UTC.
        Globals.start_load = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        // Only the key's presence matters; it is written on the first run, so the message appears
        // once.
        if(!PlayerPrefs.HasKey("first_init")){
            firstDiscrp.enabled = true;
            switch (Application.systemLanguage) {
            case SystemLanguage.English:
                firstDiscrp.text = "Buggies need a few minutes";
                break;
            case SystemLanguage.German:
                firstDiscrp.text = "Die Kaeferchen brauchen ein paar Minuten";
                break;
            case SystemLanguage.French:
                firstDiscrp.text = "Les mignons petits insectes ont besoin de quelques minutes";
                break;
            case SystemLanguage.Italian:
                firstDiscrp.text = "Alle tenere creaturine serve qualche minuto";
                break;
            default:
                    firstDiscrp.text = "Buggies need a few minutes";
                break;
            }
            PlayerPrefs.SetInt("first_init", 0);
        }
    }
    
    IEnumerator Start()
    {
        AsyncOperation level = Application.LoadLevelAsync("MainScene");
        // With activation held back, Unity reports progress up to 0.9. Adding 0.1 lets the display
        // reach 100%, and at 0.9 activation is allowed so isDone can become true. Example:
        // progress 0.45 shows "Loading 55%" and a fill of 0.55.
        level.allowSceneActivation = false;
        while (!level.isDone)
        {
            progressTextVect.text = "Loading " + Mathf.Floor((level.progress + 0.1f) * 100 )+ "%";
            progressVert.fillAmount = level.progress + 0.1f;
            if (level.progress == 0.9f)
            {
                level.allowSceneActivation = true;
            }
            yield return null;
        }
        // Some loading complete
        yield return level;
    }
    
    /// <summary>
    /// Landscape fits the popupBG height to the screen, and portrait fits the vertical layout's
    /// width. Example: 1080 pixels tall over a 540 height gives scale 2. The width is saved so
    /// Update can detect changes.
    /// </summary>
    private void setScale()
    {
        float scale = 1f;
        if (Screen.width >= Screen.height)
        {
            scale = Screen.height / popupBG.rectTransform.sizeDelta.y;
        }
        else
        {
            scale = Screen.width / vertical.rectTransform.sizeDelta.x;
        }
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.localScale = new Vector3(scale, scale, 1f);
        MainProgress.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1f);
        screen = Screen.width;
    }

    void Update()
    {
        // Only a width change triggers a re-layout.
        if(screen != Screen.width) { 
            bool isVertical = (Screen.width <= Screen.height) ? true : false;
            popupBG.gameObject.SetActive(!isVertical);
            vertical.gameObject.SetActive(isVertical);

            setScale();
        }
    }
}
