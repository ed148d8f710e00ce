/*
 * Drives a single tutorial step's popup. StartStep shows the step, runs the openStep callback,
 * sets the localized title and description, and logs the step to analytics. A tap step also turns
 * on the shared tap background and starts a timer that ends the step by itself. Done cancels that
 * timer, runs closeStep, hides the step and asks Tutorial for the next one, so each step must
 * finish through Done for the sequence to go on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class TutorialStep : MonoBehaviour {


    public Image darkArea;
	public Image panda;

    public Image popupBG;

	public Text tf_title;
    public Text tf_discription;
    
    public RectTransform light;
    public Transform parentLight;

    public GameObject Horiz;

	public Action<TutorialStep> openStep;
	public Action<TutorialStep> closeStep;
	public bool tapStep = false;
	public int levelKey;
    private int number_step=0;

    public SimpleTimer closeTapStepTimer;
    
    void Awake()
    {
        // Both references are read from the popupHoriz child in Awake, which replaces any values
        // set in the inspector.
        light = transform.Find("popupHoriz/light").GetComponent<RectTransform>();
        tf_title = transform.Find("popupHoriz/tf_title").GetComponent<Text>();
        
        OnScreenSizeChanged();
        // Turns follow the step while it is shown; DestroyObject lets go.
        GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;
    }

    public void OnScreenSizeChanged()
    {
        // In portrait the horizontal popup is hidden. In landscape it shows, scaled with aspect
        // ratio, so 16:9 gives 0.8+0.356 ≈ 1.16.
        if(Screen.width<Screen.height)
        {
            
             Horiz.SetActive(false);
        }
        else{
            Horiz.SetActive(true);
            // A 4:3 screen gives 1.333 / 5 ≈ 0.27, so a scale of about 1.07.
            float scale = ((float)Screen.width / (float)Screen.height) /5;
            Horiz.GetComponent<RectTransform>().localScale = new Vector3(0.8f+scale,0.8f+scale,1);
        }
    }
    
    public void SetSkip(UnityAction action)
    {
        // Each call adds one more listener; the label is localized each time.
        Horiz.transform.FindChild("buttonSkip").GetComponent<Button>().onClick.AddListener(action);
        Horiz.transform.FindChild("buttonSkip/textFieldNext").GetComponent<Text>().text = Localization.t("button_tutorial_skip");    
    }

    public void SetLight()
    {
        light.parent = parentLight;
    }
    
    /// <summary>
    /// Only the tap flag is stored; the cell lists are not kept.
    /// </summary>
    public void Initialize(List<Vector2> highlightCells, List<Vector2> allowedSwitch, bool tapStep = false)
    {
        this.tapStep = tapStep;

    }
	
	public void DrawCellsWholes()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    internal void StartStep(int step, int substep)
    {
        this.gameObject.SetActive(true);
		if (openStep != null) {
			openStep(this);
		}
		this.number_step = step;
        // The shared background and the global flag both follow this step's tap flag, so a non-tap
        // step turns them off again.
        Tutorial.Instance.popupBG.gameObject.SetActive(tapStep);
		Globals.tutorialTapStep = tapStep;
        if(tapStep)
        {
            // The timer calls Done after 15 units; Done removes it, so closing the step by hand
            // leaves no late second Done.
            closeTapStepTimer = SimpleTimer.SetTimeout(Done,15);
        }
		// The level number is the count of played levels plus one, e.g. 0 played gives level 1.
		EventAnalysis.DevToDevEvent(EventAnalysis._Tutorial, "Level", "i", Main.user.levelsHistory.Count+1, "Step", "i", number_step);
		EventAnalysis.flurryController.Events(EventAnalysis._Tutorial, "Level", (Main.user.levelsHistory.Count + 1).ToString(),"Step",number_step.ToString());
        // Keys are 1-based: step 0 with substep 1 gives "tutorial_1.2_title".
        tf_title.text = Localization.t("tutorial_"+(step+1)+"."+(substep+1)+"_title");
        if(tf_discription)
            tf_discription.text = Localization.t("tutorial_"+(step+1)+"."+(substep+1)+"_description");
    }

    internal void Done()
    {
        SimpleTimer.RemoveTimer(closeTapStepTimer);
        if (closeStep != null)
        {
            closeStep(this);
        }
        DestroyObject();
        Tutorial.Instance.SetNextStep();
    }

    internal void DestroyObject()
    {
        GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
        // Any exception from deactivating the object is swallowed, so Done still goes on to the
        // next step.
        try
        {
            this.gameObject.SetActive(false);
        }
        catch (Exception)
        {
        }
    }
}
