/*
 * Shows a plain panel with the tooltip for a locked booster, opened and closed by toggling its
 * GameObject rather than through DialogManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterBlocked : MonoBehaviour
{
    private static BoosterBlocked _instance;
    public Image popupBG;
    public Text tf_hint;
    public Button buttonClose;
    public Text tf_title;


    public static BoosterBlocked Instance
    {
        get
        {
            // Null until Awake has run; there is no lazy creation here.
            return _instance;
        }
    }

    public void Awake()
    {
        _instance = this;
        buttonClose.onClick.AddListener(Hide);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void InitInfo(bool locked, int levelID)
    {
        // The key is built from the level id, so levelID 5 reads tooltip_booster_5. A later
        // localization change overwrites it with boosterBlocked_hint.
        tf_hint.text = Localization.t("tooltip_booster_" + levelID);
        gameObject.SetActive(true);
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("boosterBlocked_title");
        tf_hint.text = Localization.t("boosterBlocked_hint");
    }
}
