/*
 * Spins its object about its Z axis at 45 degrees per second in the negative direction, scaled by
 * frame time.
 */
using UnityEngine;

public class BubbleFlower : MonoBehaviour {
    Transform main;

    void Start () {
        main = transform;
    }
    
    void Update () {
        main.Rotate(0f, 0f, -45f * Time.deltaTime);
    }
}
