/*
 * Shows a floating score. PlayEffect picks a material by colour code, sets the text and starts a
 * coroutine. The coroutine grows the object from 0.5 to about 1.1 scale while drifting it upward,
 * pauses, shrinks it back and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class ScoreEffects : MonoBehaviour {
    public MeshRenderer render;
    public TextMesh textMesh;
    private Transform mainTransform;

    public void PlayEffect(int Scores, int color) {
        // Cached here because the coroutine started below relies on it.
        mainTransform = transform;
        // Only codes 2 to 6 change the material; any other code keeps the renderer's current one.
        switch (color) {
        case 2:
            render.material = Framework.GreenMat;
            break;
        case 3:
            render.material = Framework.BlueMat;
            break;
        case 4:
            render.material = Framework.PurpleMat;
            break;
        case 5:
            render.material = Framework.YellowMat;
            break;
        case 6:
            render.material = Framework.RedMat;
            break;
        }
        textMesh.text = Scores.ToString ();

        StartCoroutine (Effect ());
    }

    IEnumerator Effect() {
        float scaleDelta = 0.5f; //border for scale increasing
        // Growth runs at 3 units per second, so going from 0.5 past 1.1 takes about 0.2 seconds
        // and lifts the object about 0.2 units.
        while (scaleDelta < 1.1f) { //increasing
            mainTransform.localScale = new Vector3 (scaleDelta, scaleDelta, scaleDelta);
            mainTransform.position += new Vector3 (0f, 1f * Time.deltaTime, 0f);
            scaleDelta += Time.deltaTime * 3.0f;
            yield return null;
        }

        yield return new WaitForSeconds (0.2f);

        // Shrinking uses the same rate, so it also lasts about 0.2 seconds, and the object stays
        // in place while it shrinks.
        while (scaleDelta > 0.5f) { //decreasing
            mainTransform.localScale = new Vector3 (scaleDelta, scaleDelta, scaleDelta);
            scaleDelta -= Time.deltaTime * 3.0f;
            yield return null;
        }

        Destroy (gameObject);
    }
}
