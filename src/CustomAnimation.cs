/*
 * Small helpers that destroy this object, turn off its Animator, or hide the object.
 */
using UnityEngine;

public class CustomAnimation : MonoBehaviour
{
    public void DestroyObject()
    {
        if (gameObject != null)
            GameObject.Destroy(gameObject);
    }

    public void AnimatorOwned()
    {
        GetComponent<Animator>().enabled = false;
    }

    public void GreetingEnd()
    {
        gameObject.SetActive(false);
    }
}
