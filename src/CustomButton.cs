/*
 * Calls every listener added through AddListener when Unity sends OnMouseDown, which requires a
 * collider on the object.
 */
using System;
using UnityEngine;

public class CustomButton : MonoBehaviour
{
    System.Action click;

    /// <summary>
    /// The null check skips the call when no listener has been added or all have been removed.
    /// </summary>
    void OnMouseDown()
    {
        if (click != null)
            click();
    }


    public void AddListener(System.Action listener)
    {
        click += listener;
    }

    public void RemoveListener(System.Action listener)
    {
        click -= listener;
    }
}
