/*
 * Counts each tap on this object's collider and, one frame later, turns GBB.UseGUI off if no
 * dialog is in DialogManager.showList.
 */
using UnityEngine;
using System.Collections;

public class CheckField : MonoBehaviour {
    void OnMouseDown () {
        Globals.CountTaps ++;
        StartCoroutine(WaitFrame());
    }

    IEnumerator WaitFrame()
    {
        yield return null;
        if (DialogManager.showList.Count == 0)
        {
            GBB.UseGUI = false;
        }
    }
}
