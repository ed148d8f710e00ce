/*
 * Holds scene-wide setup and the per-frame tick: Awake sets up the dialog shadow and copies the
 * inspector materials into static fields for code that has no reference to this object, and Update
 * drives the timer and tween systems and then OnUpdate.
 */
using System;
using UnityEngine;

public class Framework : MonoBehaviour
{
	
    public Material desaturation;
    public Material sprite;
    public Material popupTexture;
    public Material popupText;
    public Material redMat;
    public Material yellowMat;
    public Material blueMat;
    public Material purpleMat;
    public Material greenMat;
    public static Material DESATURATION;
    public static Material M_SPRITES;
    public static Material PopupTexture;
    public static Material PopupText;
    public static Material RedMat;
    public static Material YellowMat;
    public static Material BlueMat;
    public static Material PurpleMat;
    public static Material GreenMat;
    public static Action OnUpdate = _OnUpdate;
    private static event Action _OnUpdate;

    private void Awake()
    {
        DialogManager.Initialize();
        // OnUpdate starts out null because its initializer copies the event before any handler
        // exists; this empty handler gives the call in Update a target.
        Framework.OnUpdate += new Action(() =>
        {
        });

        Framework.DESATURATION = this.desaturation;
        PopupText = this.popupText;
        PopupTexture = this.popupTexture;
        M_SPRITES = this.sprite;
        YellowMat = this.yellowMat;
        RedMat = this.redMat;
        BlueMat = this.blueMat;
        PurpleMat = this.purpleMat;
        GreenMat = this.greenMat;
    }

    // This is called each frame
    private void Update()
    {

        SimpleTimer.Update();
        SimpleTween.Update();
        SimpleTweenOld.Update();
        

        Framework.OnUpdate();
    }
}
