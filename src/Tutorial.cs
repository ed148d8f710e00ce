/*
 * Runs the tutorial overlays that appear at particular levels, as a singleton dialog. Initialize
 * builds an ordered list of steps, and each step is a dictionary that maps a prefab name to an
 * optional action that positions a highlight. ShowTutorial turns a level id into a step index and
 * skips it if that index is already in the user's completed list. StartTutorial then creates the
 * prefab for the current sub-step. SetNextStep walks the remaining sub-steps, and after the last
 * one EndTutorial records the step index, saves, and hides the dialog. currentStep, currentSubStep
 * and part_Tutorial hold the progress that these methods share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : Dialog
{
    static Tutorial _instance;

    public Image popupBG;

    public GameObject Shadow;

    /// <summary>
    /// The outer index is the step index that ShowTutorial chooses and EndTutorial stores in
    /// Main.user.tutorial. Each key is a prefab name under Resources "Prefabs/Tutorial/", and each
    /// value is either null or an action attached to that step's openStep.
    /// </summary>
    public List<Dictionary<string, Action<TutorialStep>>> steps;

    /// <summary>
    /// The step object that is currently live. It is destroyed and replaced on each sub-step
    /// change.
    /// </summary>
    TutorialStep part_Tutorial;

    public bool Showed = false;

    /// <summary>
    /// The position within the dictionary at steps[currentStep], counted in enumeration order by
    /// StartTutorial.
    /// </summary>
    public int currentSubStep;

    public int currentStep;

    /// <summary>
    /// Reference height for setScale; the dialog is scaled by Screen.height divided by this value.
    /// </summary>
    public float width;

    public static Tutorial Instance
    {
        get
        {
            // If no instance has been assigned yet, SetInstance fills it. Initialize also assigns
            // it, and DestroyDialog clears it.
            if (_instance == null)
            {
                SetInstance(out _instance); //assign yourself
            }

            return _instance;
        }
    }

    /// <summary>
    /// Overrides the base Awake with an empty body, so all setup happens in Initialize.
    /// </summary>
    public override void Awake()
    {

    }
    public override void Initialize()
    {
        _instance = this;

        animatedShow = false;

        // A child named "popupBG" must exist here, because Transform.FindChild returns null when
        // the name is missing and the chained call would then throw.
        popupBG = gameObject.transform.FindChild("popupBG").gameObject.GetComponent<Image>();

        #region tutorial steps
        // Steps are added in a fixed order, so each list position must stay in line with the
        // indices in ShowTutorial's switch. The number inside a key does not match its position;
        // for example, "tutorial6_1" sits at index 5.
        steps = new List<Dictionary<string, Action<TutorialStep>>>();

        Dictionary<string, Action<TutorialStep>> tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial1_1", ts =>
        {
            // Each highlight action attaches ts.light to a target element, resets its offset and
            // scale in that parent's space, calls SetLight, and then sets its size. This one is
            // offset by (-170, 170) from the swap bubble and is 350 units square.
            ts.light.parent = MainGame.Instance.SwapBubble.transform;
            ts.light.anchoredPosition = new Vector2(-170f, 170f);
            ts.light.localScale = new Vector3(1f, 1f, 1f);
            ts.SetLight();
            ts.light.sizeDelta = new Vector2(350, 350);
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        // A null action adds nothing to openStep, so this sub-step only shows its prefab.
        tutorialStep.Add("tutorial2_1", null);
        tutorialStep.Add("tutorial2_2", ts =>
        {
            ts.light.parent = BoosterFullPointer.instance.item.transform;
            ts.light.anchoredPosition = Vector2.zero;
            ts.light.localScale = new Vector3(1f, 1f, 1f);
            ts.SetLight();
            ts.light.sizeDelta = new Vector2(200, 200);
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial3_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial4_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial5_1", ts =>
        {
            // GameObject.Find returns null when no active object has this name, so the target must
            // be active in the scene when the action runs.
            ts.light.parent = GameObject.Find("BubbleMenuElement(Clone)").transform;
            ts.light.anchoredPosition = Vector2.zero;
            ts.light.localScale = new Vector3(1f, 1f, 1f);

            ts.SetLight();

            ts.light.sizeDelta = new Vector2(200, 200);
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial6_1", ts =>
        {
            ts.light.parent = GameObject.Find("rubysBlock").transform;
            ts.light.anchoredPosition = Vector2.zero;
            // The 50 rubies are granted every time this action runs. With a non-empty lastLoginId
            // they go through ServerAPI.SaveBalance; otherwise they are added to the local user
            // only.
            if(Main.user.lastLoginId != string.Empty)
            {
                ServerAPI.SaveBalance(ServerData.StartGame, 50);
            }
            else
            {
                Main.user.ruby += 50;
            }
            ts.light.localScale = new Vector3(1f, 1f, 1f);

            ts.SetLight();

            ts.light.sizeDelta = new Vector2(200, 200);
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial7_1", ts =>
        {
            ts.light.parent = BoosterFullBubble.instance.item.transform;
            ts.light.anchoredPosition = Vector2.zero;
            ts.light.localScale = new Vector3(1f, 1f, 1f);

            ts.SetLight();

            ts.light.sizeDelta = new Vector2(200, 200);
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial8_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial9_1", ts =>
        {
            // Gives one aqua ball when the count is zero, so that GetActivateBooster can find a
            // booster object to highlight.
            if (BoosterAquaBall.instance.count == 0)
            {
                BoosterAquaBall.instance.count += 1;
                BoosterAquaBall.instance.UpdateCount();
                BoosterAquaBall.instance.item.EnableBooster();
            }
            var go = MainGame.Instance.GetActivateBooster(Booster.ITEM_AQUABALL);
            // If no active booster object is found, no highlight is placed.
            if(go != null)
            {
                ts.light.parent = go.transform;
                ts.light.anchoredPosition = Vector2.zero;
                ts.light.localScale = new Vector3(1f, 1f, 1f);

                ts.SetLight();

                ts.light.sizeDelta = new Vector2(200, 200);
            }
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial10_1", ts =>
        {
            ts.light.parent = BoosterFireBall.instance.item.transform;
            ts.light.anchoredPosition = Vector2.zero;
            ts.light.localScale = new Vector3(1f, 1f, 1f);
            ts.SetLight();
            ts.light.sizeDelta = new Vector2(200, 200);

            // Here the highlight is placed first, and only then is the count topped up to one if
            // it was zero.
            if (BoosterFireBall.instance.count == 0)
            {
                BoosterFireBall.instance.count += 1;
                BoosterFireBall.instance.UpdateCount();
                BoosterFireBall.instance.item.EnableBooster();
            }
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial11_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial12_1", ts =>
        {
            ts.light.parent = BoosterLightBall.instance.item.transform;
            ts.light.anchoredPosition = Vector2.zero;
            ts.light.localScale = new Vector3(1f, 1f, 1f);
            ts.SetLight();
            ts.light.sizeDelta = new Vector2(200, 200);

            if (BoosterLightBall.instance.count == 0)
            {
                BoosterLightBall.instance.count += 1;
                BoosterLightBall.instance.UpdateCount();
                BoosterLightBall.instance.item.EnableBooster();
            }
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial13_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial14_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial15_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial16_1", null);
        steps.Add(tutorialStep);

        //17 Ежедневный подарок
        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial17_1", ts =>
        {
            ts.light.parent = GameObject.Find("buttonDailyBonusIdle").transform;
            ts.light.anchoredPosition = Vector2.zero;
            ts.light.localScale = new Vector3(1f, 1f, 1f);

            ts.SetLight();

            ts.light.sizeDelta = new Vector2(200, 200);
        });
        steps.Add(tutorialStep);

        //18 Подарок за попытки
        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial18_1", ts =>
        {
            ts.light.parent = GameObject.Find("livesBlock").transform;
            ts.light.anchoredPosition = Vector2.zero;
            ts.light.localScale = new Vector3(1f, 1f, 1f);

            ts.SetLight();

            ts.light.sizeDelta = new Vector2(200, 200);
        });
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial19_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        // This step has two sub-steps, shown in the order they are added.
        tutorialStep.Add("tutorial1_0", null);
        tutorialStep.Add("tutorial1_01", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial20_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial21_1", null);
        steps.Add(tutorialStep);

        tutorialStep = new Dictionary<string, Action<TutorialStep>>();
        tutorialStep.Add("tutorial22_1", null);
        steps.Add(tutorialStep);
        #endregion

        // Runs the layout once so the dialog fits the current screen before the base Initialize.
        OnScreenSizeChanged();

        GameEvents.OnLocanizationChanged += UpdateLocalization;

        UpdateLocalization();

        base.Initialize();
    }

    public void UpdateLocalization()
    {

    }

    /// <summary>
    /// Empty override, so OnScreenSizeChanged only rescales.
    /// </summary>
    protected override void setCenterPos()
    {
    }

    protected override void setScale()
    {
        Transform _popupBg = gameObject.transform.FindChild("popupBG");
        var _img = _popupBg.gameObject.GetComponent<Image>();

        RectTransform rectTransform = GetComponent<RectTransform>();

        // Screen.height is an int and width is a float, so this is float division. A 1920x1080
        // screen with width 720 gives a scale of 1.5, and the sizeDelta below becomes 1280x720,
        // covering the screen in unscaled units.
        float scale = Screen.height / width;

        rectTransform.localScale = new Vector3(scale, scale, 1);
        rectTransform.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
        rectTransform.anchoredPosition = new Vector3(0, 0, 1);
    }

    public override void OnScreenSizeChanged()
    {
        setCenterPos();
        setScale();

    }

    void OnTapButtonClick()
    {
        // A tap finishes the step only when that step is flagged as tap-driven.
        if (part_Tutorial.tapStep)
        {
            part_Tutorial.Done();
        }
    }

    void Update()
    {

    }

    public void InitInfo()
    {
		// Uses the id of the level currently loaded as the tutorial trigger.
		int currentTutor = Level.Instance.current.id;
        ShowTutorial (currentTutor);
    }
	public bool ShowTutorial(int currentTutor){
        // Resetting to -1 makes any level id without a case return false. Only the matched cases
        // reset currentSubStep to 0.
        currentStep = -1;
		
        switch (currentTutor)
        {  
            case 2:
                currentStep = 0;
                currentSubStep = 0;
                break;
            case 4:
                currentStep = 1;
                currentSubStep = 0;
                break;
            case 5:
                currentStep = 2;
                currentSubStep = 0;
                break;
            case 1005:
                currentStep = 3;
                currentSubStep = 0;
                break;
            case 6:
                currentStep = 4;
                currentSubStep = 0;
                break;
            case 13:
                currentStep = 6;
                currentSubStep = 0;
                break;
            case 16:
                currentStep = 7;
                currentSubStep = 0;
                break;
            case 17:
                currentStep = 8;
                currentSubStep = 0;
                break;
            case 23:
                currentStep = 9;
                currentSubStep = 0;
                break;
            case 26:
                currentStep = 10;
                currentSubStep = 0;
                break;
            case 35:
                currentStep = 11;
                currentSubStep = 0;
                break;
            case 36:
                currentStep = 12;
                currentSubStep = 0;
                break;
            case 46:
                currentStep = 13;
                currentSubStep = 0;
                break;
            case 76:
                currentStep = 14;
                currentSubStep = 0;
                break;
            case 86:
                currentStep = 15;
                currentSubStep = 0;
                break;

            case 10001:
                currentStep = 16;
                currentSubStep = 0;
                break;
            case 10002:
                currentStep = 17;
                currentSubStep = 0;
                break;
            case 10003:
                currentStep = 18;
                currentSubStep = 0;
                break;
            case 1:
                currentStep = 19;
                currentSubStep = 0;
                break;
            case 102:
                currentStep = 20;
                currentSubStep = 0;
                break;
            case 111:
                currentStep = 21;
                currentSubStep = 0;
                break;
            case 125:
                currentStep = 22;
                currentSubStep = 0;
                break;


        }

        // Main.user.tutorial holds step indices, not level ids. For example, level 4 maps to step
        // 1, and it is skipped once 1 is in that list.
        if (currentStep != -1 && (!Main.user.tutorial.Contains(currentStep)))
        {
            StartTutorial();

            // Turns on this dialog's own shadow and turns off the shared DialogManager shadow
            // after the dialog is shown.
            Shadow.SetActive(true);
            DialogManager.ShowDialog(this);
            DialogManager.shad.SetActive(false);
			return true;
        }
        else
        {
            Shadow.SetActive(false);
			return false;
        }
	}

    void StartTutorial()
    {
        string _key = string.Empty;
        Action<TutorialStep> _action = null;
        int i = 0;
        // Finds the sub-step by counting positions while enumerating the dictionary, because a
        // dictionary has no index access.
        foreach (KeyValuePair<string, Action<TutorialStep>> entry in steps[currentStep])
        {
            if (i == currentSubStep)
            {
                _key = entry.Key;
                _action = entry.Value;
                break;
            }

            i++;
        }
        part_Tutorial = Instantiate(Resources.Load<GameObject>("Prefabs/Tutorial/" + _key)).GetComponent<TutorialStep>();
        // The action is attached before StartStep, so the step object has it from the start.
        part_Tutorial.openStep += _action;

        // Setting transform.parent keeps the world transform, so the local scale and position are
        // reset afterwards to place the step at the dialog's centre.
        part_Tutorial.transform.parent = gameObject.transform;
        part_Tutorial.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
        part_Tutorial.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        part_Tutorial.StartStep(currentStep, currentSubStep);
        // Skipping the step calls SetNextStep.
        part_Tutorial.SetSkip(SetNextStep);
    }

    internal static int GetKey(int levelId)
    {
        // Returns -1 for every levelId.
        return -1;
    }

    internal void SetNextStep()
    {
        // For example, step 1 has two entries. From sub-step 0, 2 > 1 holds, so "tutorial2_2" is
        // loaded next. From sub-step 1, 2 > 2 fails, so the tutorial ends.
        if (steps[currentStep].Count > currentSubStep + 1)
        {
            currentSubStep++;
            // The old step is torn down before StartTutorial replaces part_Tutorial, since the
            // field is overwritten there.
            part_Tutorial.DestroyObject();
            Destroy(part_Tutorial.gameObject);
            StartTutorial();
        }
        else
        {
            EndTutorial();
        }
    }

    public void HideTutorial()
    {
        // Unity's equality check also treats a destroyed step as null, so this does nothing once a
        // step has been destroyed.
        if (part_Tutorial != null)
        {
            part_Tutorial.Done();
        }
    }

    public void EndTutorial()
    {
        SoundCollection.PlaySound(SoundEffects.CLICK_BTN);

        // The Contains check keeps the completed list free of duplicates, and saving happens only
        // when something was added.
        if (!Main.user.tutorial.Contains(currentStep))
        {
            Main.user.tutorial.Add(currentStep);

            LocalStorage.Save(false);
        }

        part_Tutorial.DestroyObject();
        Destroy(part_Tutorial.gameObject);

        // Clears the game shadow and the global tap flag before the dialog hides.
        MainGame.Instance.SetShadow(false);
        Globals.tutorialTapStep = false;
        DialogManager.HideDialog(this);
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        // Removes both event handlers so a destroyed dialog no longer receives screen or
        // localization events.
        GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;

        Globals.tutorialTapStep = false;

        // Clearing the singleton makes the next Instance access go through SetInstance again.
        _instance = null;
        base.DestroyDialog();
    }
}
