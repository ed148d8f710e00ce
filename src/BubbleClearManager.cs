/*
 * Holds references to a cover object and a bubble controller for a clear bubble; its Start does
 * nothing.
 */
using UnityEngine;

public class BubbleClearManager : MonoBehaviour {

    public GameObject bubbleCover;

    public BubbleController bubbleController;

    void Start () {
    }
}
