/*
 * Plays this text's move animation whenever GameEvents.OnAddMovesAnimationPlay fires.
 * OnAnimationEnd, called from the animation, raises GameEvents.OnMovesAnimationEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovesTextField : MonoBehaviour {

    public Text textField;
    public Animator animator;

    void Start()
    {
        textField = GetComponent<Text>();
        animator = GetComponent<Animator>();
        GameEvents.OnAddMovesAnimationPlay += OnAddMovesAnimationPlayHandler;
    }

    void Update()
    {
    
    }

    public void OnAnimationPike()
    {
    
    }

    public void OnAnimationEnd()
    {
        GameEvents.OnMovesAnimationEnd();
    }
    void OnAddMovesAnimationPlayHandler()
    {
        animator.SetTrigger("playAnimation");
    }

}
