/*
 * Slides a banner across the screen at level start showing the level's task. InitInfo fills the
 * icon and texts from Level.Instance.current, shows the dialog, triggers the animator and
 * schedules AnimationEnd through SimpleTimer; the close button also calls AnimationEnd. Every
 * frame, Update maps animationPosition onto a horizontal position between two off-screen points.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelStartAnimation : Dialog
{
    public bool animationPlaying;
    public float animationPosition;
    public RectTransform rect;
    public Animator animator;

    public Sprite[] icons;
    public Image icoMain;
    private static LevelStartAnimation _instance;
    public Image popupBG;

    public float bottomPoint;
    public float topPoint;

    public static LevelStartAnimation Instance
    {
        get
        {
            if (_instance == null) {
                SetInstance<LevelStartAnimation>(out _instance);
            }
            return _instance;
        }
    }

    private Text tf_task1, tf_task2;

    public override void Awake()
    {
        _instance = this;
        animatedShow = false;
        buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();


        buttonClose.onClick.AddListener(AnimationEnd);

        popupBG = gameObject.transform.FindChild("popupBG").gameObject.GetComponent<Image>();
        
        tf_task1 = transform.Find("BG/tf_task1").GetComponent<Text>();
        tf_task2 = transform.Find("BG/tf_task2").GetComponent<Text>();

        
        base.Awake ();
        OnScreenSizeChanged();
        GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;

        animationPlaying = false;
    }

    // Update is called once per frame
    void Update () {
        // bottomPoint puts the banner's centre half its scaled width past the left edge, and
        // topPoint puts it the same distance past the right edge. The position is bottom +
        // (top-bottom)*animationPosition. Example: width 800, scale 0.5, screen 1000 give -200 and
        // 1200, so 0.5 maps to x=500.
        bottomPoint = -popupBG.rectTransform.sizeDelta.x / 2 * transform.localScale.x;
        topPoint = Screen.width + popupBG.rectTransform.sizeDelta.x / 2 * transform.localScale.x;

        transform.position = new Vector3((topPoint - bottomPoint) * animationPosition + bottomPoint, transform.position.y, transform.position.z);
        // The anchored y is forced to 0 every frame, so only x moves.
        var pos = rect.anchoredPosition;
        pos.y = 0;
        rect.anchoredPosition = pos;
    }
    
    internal void InitInfo()
    {
        // -10 places the banner far to the left of the screen; with the numbers above,
        // x=-200+1400*-10=-14200.
        animationPosition = -10;
        animationPlaying = true;
        GBB.UseGUI = true;
        DialogManager.ShowDialog(this);
        // taskId is 1-based here, so taskId 1 picks the first sprite.
        icoMain.sprite = icons[Level.Instance.current.taskId - 1]; 
        transform.Find("BG/tf_title").GetComponent<Text>().text = Localization.t("popup_animation_start_title", Level.Instance.current.id);

        // Every listed type shows the score target. Glass and item tasks add a second line, and
        // any other type leaves both texts unchanged.
        switch (Level.Instance.current.taskType)
        {
            case TaskManager.Type.REACH_SCORE:
                tf_task1.text = Localization.t("level_start_task_score", (Level.Instance.current.scoresStars[0]));
                tf_task2.gameObject.SetActive(false);
                break;
            case TaskManager.Type.BLOW_ALL_GLASSES:
                tf_task1.text = Localization.t("level_start_task_score", (Level.Instance.current.scoresStars[0]));
                tf_task2.gameObject.SetActive(true);
                tf_task2.text = Localization.t("level_start_task_blockers");
                break;
            case TaskManager.Type.COLLECT_ITEMS:
                tf_task1.text = Localization.t("level_start_task_score", (Level.Instance.current.scoresStars[0]));
                tf_task2.gameObject.SetActive(true);
                tf_task2.text = Localization.t("level_start_task_ingradients");
                break;
            case TaskManager.Type.REACH_SCORE_TIME:
                tf_task1.text = Localization.t("level_start_task_score", (Level.Instance.current.scoresStars[0]));
                tf_task2.gameObject.SetActive(false);
                break;
        }

        animator = GetComponent<Animator>();
        animator.SetTrigger("playAnimation");
        SimpleTimer.SetTimeout(AnimationEnd, 3);


        // Calling Update directly applies the new position now instead of on the next frame.
        Update();
    }

    public void AnimationEnd()
    {
        // Both the timer and the close button can call this. The flag lets the game-start steps
        // run only once, while the reposition and hide still happen each time.
        if (animationPlaying)
        {
            Globals.gameStarted = true;
            Tutorial.Instance.InitInfo();
            animationPlaying = false;
            GameEvents.OnLevelStartAniamtionEnd();

        }
        // -0.55 sets x to bottomPoint minus 0.55 of the travel span, off the left side.
        transform.position = new Vector3((topPoint - bottomPoint) * -0.55f + bottomPoint , transform.position.y, transform.position.z);
        var pos = rect.anchoredPosition;
        pos.y = 0;
        rect.anchoredPosition = pos;
        DialogManager.HideDialog(this);
    }

    public override void OnHide()
    {
        transform.position = new Vector3(10000, 0, 0);
        base.OnHide();
    }

    public override void OnScreenSizeChanged()
    {
        base.OnScreenSizeChanged();
        // Shrinks the scale set by the base class, dividing by 1.5 in portrait and by 2 otherwise;
        // the handler is removed again in DestroyDialog.
        transform.localScale /= Screen.width < Screen.height ? 1.5f : 2;
    }

    public override void DestroyDialog() {
        GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
        transform.position = new Vector3(10000, 0, 0);
        _instance = null;
        base.DestroyDialog();
    }
}
