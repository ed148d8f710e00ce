/*
 * Multi-page help dialog built on a ScrollRectSnap. Next and Previous both run SetStep, which
 * reads the snap's current page and steps it with wrap-around. SetPage then moves the snap and
 * updates the "n/total" counter. InitInfo opens the dialog on the first page. Update rewrites the
 * counter every frame so swipes on the snap also show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Help : Dialog
{
    public new static Help Instance
    {
        get
        {
            if (_instance == null) Dialog.SetInstance<Help>(out _instance);
            return _instance;
        }
    }

    static Help _instance;

    public Image popupBG;
    public RectTransform container;
    public Text tf_buttonStep;
    public Text tf_buttonStepCount;

    public Button buttonNext;
    public Button buttonPrevious;

    public Text tf_title;
    
    public Image[] steps;
    int currentPage;

    ScrollRectSnap scrollRectSnap;

    public override void Awake()
    {
        _instance = this;
        popupBG = transform.FindChild("popupBG").GetComponent<Image>();
        container = transform.FindChild("container").GetComponent<RectTransform>();
        tf_buttonStep = transform.FindChild("tf_buttonStep").GetComponent<Text>();
        tf_buttonStepCount = transform.FindChild("tf_buttonStepCount").GetComponent<Text>();
        buttonNext = transform.FindChild("buttonNext").GetComponent<Button>();
        buttonPrevious = transform.FindChild("buttonPrevious").GetComponent<Button>();

        buttonClose = transform.FindChild("buttonClose").GetComponent<Button>();

        tf_title = transform.FindChild("tf_title").GetComponent<Text>();

        scrollRectSnap = container.GetComponent<ScrollRectSnap>();
        // The snap must be initialized here, because SetPage, InitInfo and Update all read or
        // drive it.
        scrollRectSnap.Initialize();

        // Listeners set in the scene are removed first, so each button runs SetStep exactly once
        // per click.
        buttonNext.onClick.RemoveAllListeners();
        buttonPrevious.onClick.RemoveAllListeners();

        buttonNext.onClick.AddListener(SetStep);
        buttonPrevious.onClick.AddListener(SetStep);
        base.Awake();

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();

    }

    void SetStep()
    {
        currentPage = (int)scrollRectSnap.currentStep.x;
        // Direction comes from the clicked object's name: any name containing "Next" goes forward,
        // anything else goes back.
        if (EventSystem.current.currentSelectedGameObject.name.Contains("Next"))
        {
            currentPage++;
        }
        else
        {
            currentPage--;
        }
        // Wraps at both ends. With 4 steps, Next on page 3 gives 4 % 4 = 0, and Previous on page 0
        // gives -1, which becomes 3.
        currentPage = currentPage < 0 ? steps.Length-1 : currentPage % steps.Length;
        SetPage(currentPage);
    }

    /// <summary>
    /// Keeps currentPage, the snap's step and the counter text in agreement; the counter is
    /// 1-based, so id 0 shows "1/4".
    /// </summary>
    void SetPage(int id)
    {
        currentPage = id;
        scrollRectSnap.currentStep.x = id;
        scrollRectSnap.SetStep();
        tf_buttonStepCount.text = (id + 1) + "/" + steps.Length;
    }

    public void InitInfo()
    {
        SetPage(0);
        DialogManager.ShowDialog(this);
    }

    public void UpdateLocalization()
    {
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }

    void Update()
    {
        // The counter follows the snap's step rather than currentPage, so it also changes when the
        // user swipes instead of using the buttons.
        tf_buttonStepCount.text = (scrollRectSnap.currentStep.x + 1) + "/" + steps.Length;
    }
}
