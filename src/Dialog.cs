/*
 * Base popup window. On the first Initialize it registers with DialogManager under its type name,
 * starts hidden, scales itself to fit 90% of the screen and places itself, then repeats both on
 * screen size changes. Subclasses keep a static instance created from a prefab through
 * SetInstance. Showing plays an open animation and a sound; hiding sets HideWindow for one second,
 * destroys the window if destroyable, and after 0.2 seconds clears GBB.UseGUI and raises
 * EndGameDialogClosed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    public string dialogName;
    protected Button buttonClose;
    protected bool animatedShow = true;
    public static Dialog dlg;

    private int scaleShiftX;
    private int scaleShiftY;

    public bool initialized;
    protected bool animating;
    private Animator animator;
    public static bool HideWindow;

    private SimpleTween tween;

    internal bool destroyable;

    public static int instance = 0;

    public virtual void Awake()
    {
        animator = GetComponent<Animator>();
        Initialize();
    }

    public virtual void Initialize()
    {
        // The guard makes repeat calls from Awake, subclass Awake and SetInstance harmless;
        // dialogName becomes the runtime type name, which OnBtnCloseClick passes to DialogManager.
        if (initialized) return;
        initialized = true;
        dialogName = GetType().Name;
        DialogManager.RegisterDialog(this);
        gameObject.SetActive(false);
        setScale();
        setCenterPos();
        GameEvents.OnScreenSizeChanged += OnScreenSizeChanged;
        GameEvents.OnScreenSizeChanged += AnimationFix;
    }

    private void AnimationFix()
    {
        if (animating)
        {
            animating = false;
            SimpleTween.Remove(tween);
        }
    }

    /// <summary>
    /// Loads Prefabs/&lt;type name&gt; from Resources and parents it under the object named Canvas;
    /// if Awake already ran Initialize, the call here returns at once.
    /// </summary>
    protected static void SetInstance<T>(out T _instance) where T: Dialog
    {
        _instance = Instantiate(((GameObject)Resources.Load("Prefabs/" + (typeof(T)).Name)).GetComponent<T>());
        _instance.transform.SetParent(GameObject.Find("Canvas").transform);
        _instance.setCenterPos();
        _instance.Initialize();
    }

    protected virtual void Start()
    {
        if (buttonClose != null)
            buttonClose.onClick.AddListener(OnBtnCloseClick);
    }

    public void ClickClose()
    {
        // Sends a synthetic click, so the button's own listeners run just as they would on a tap.
        if (buttonClose != null)
            buttonClose.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
    }

    internal virtual void OnBtnCloseClick()
    {
        DialogManager.HideDialog(dialogName);
    }

    protected virtual void setCenterPos()
    {
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.position = new Vector3(0f, 0f, 0f);
        float scaleX = rect.localScale.x;
        float scaleY = rect.localScale.y;

        Transform main = gameObject.transform.FindChild("Main/popupBG");
        if (main == null)
            main = gameObject.transform.FindChild("popupBG");

        RectTransform bg = main.gameObject.GetComponent<RectTransform>();
        int x = (int)((bg.sizeDelta.x / 2) * scaleX);
        // With bg 600x800 at scale 1 on a screen 1000 high: x = 300 and y = (500 + 400) / 2 = 450,
        // so the window is placed at (-300, 450).
        int y = (int)((Screen.height/2) + (bg.sizeDelta.y / 2) * scaleX) / 2;
        
        rect.anchoredPosition = new Vector3(-x, y, 0f);
    }

    protected virtual void setScale()
    {
        Transform main = gameObject.transform.FindChild("Main/popupBG");
        if (main == null) main = gameObject.transform.FindChild("popupBG");

        RectTransform bg = main.gameObject.GetComponent<RectTransform>();
        float w = bg.sizeDelta.x + scaleShiftX * 2;
        float h = bg.sizeDelta.y + scaleShiftY * 2;
        
        // With bg 800x600 on 1920x1080 and no shift, the ratios are 2.4 and 1.8, so the scale is
        // 1.8 × 0.9 = 1.62.
        float xScale = (float) Screen.width / w;
        float yScale = (float) Screen.height / h;
        
        float globalScale = Mathf.Min(xScale * 0.9f, yScale * 0.9f);
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.localScale = new Vector3(globalScale, globalScale, 1);
    }

    public virtual void OnScreenSizeChanged()
    {
        setScale();
        setCenterPos();
    }

    public virtual void Show()
    {
        if(animatedShow)
            AnimatedShow();
		SoundCollection.PlaySound(SoundEffects.WINDOW_OPEN);
    }

    public virtual void OnHide() 
    {
        HideWindow = true;
		SoundCollection.PlaySound(SoundEffects.WINDOW_CLOSE);
        // Only destroyable windows are destroyed and lose their screen-size handlers; the others
        // keep them for the next show.
        if (destroyable)
        {
            DestroyDialog();
            GameEvents.OnScreenSizeChanged -= OnScreenSizeChanged;
            GameEvents.OnScreenSizeChanged -= AnimationFix;
        }
        SimpleTimer.SetTimeout(() =>
        {
            GBB.UseGUI = false;
            GameEvents.EndGameDialogClosed.Invoke();
        }, 0.2f);
        SimpleTimer.SetTimeout(() => { HideWindow = false; }, 1f);
    }

    public virtual void DestroyDialog()
    {
        DialogManager.UnloadDialog(this);
        Destroy(gameObject);
    }
    //-----------------------------------------------------------------ANIMATION-------------------------------------
    public void AnimatedShow()
    {
        animating = true;
        animator.enabled = true;
        animator.Play("OpenAnimation");
        // animating stays true for one second, unless AnimationFix clears it earlier on a screen
        // size change.
        SimpleTimer.SetTimeout(()=> { animating = false; }, 1f);
    }

    /// <summary>
    /// Fades the popup text and texture in at 2 alpha per second, so in about half a second, then
    /// sets alpha to exactly 1 before calling the callback.
    /// </summary>
    private IEnumerator ShowMaterial(System.Action callBack = null)
    {
        float alpha = 0;
        Color _color = new Color(1, 1, 1, alpha);
        while (alpha < 1)
        {
            _color.a = alpha;
            Framework.PopupText.color = _color;
            Framework.PopupTexture.color = _color;
            alpha += Time.deltaTime * 2;
            yield return null;
        }
        _color.a = 1;
        Framework.PopupText.color = _color;
        Framework.PopupTexture.color = _color;
        if (callBack != null) callBack();
    }
}
