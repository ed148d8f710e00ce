/*
 * Keeps a lazily created singleton grid of bubbles keyed by slot index from 1. bubblesData holds
 * each slot's BubbleInfo, and bubblesArray holds the controller built for that slot. Init either
 * copies a given layout or fills GBB.gameAreaSize empty slots. AddLines destroys every controller,
 * rebuilds the layout with a band of GBB.gameAreaWidth * 2 - 1 empty slots at the top or bottom,
 * and shows everything again. Building controllers and placing them are separate steps:
 * ShowBubbles places them at the stored startPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameArea : MonoBehaviour {
    //common info
    public GameObject bubblesAreaContainer;
    public Dictionary<int, BubbleInfo> bubblesData = new Dictionary<int, BubbleInfo>(); //info about all bubbles
    public Dictionary<int, BubbleController> bubblesArray = new Dictionary<int, BubbleController>();
    public Vector3 startPosition;
    
    static GameArea instance = null;

    GameArea () {}
    /// <summary>
    /// The first access creates a GameObject named BubblesAreaContainer at (-10, 0, 0) carrying
    /// this component, and later accesses return that same instance.
    /// </summary>
    public static GameArea Instance {
        get {
            if (instance == null) {
                GameObject go = new GameObject ();
                instance = go.AddComponent<GameArea> ();                
                go.name = "BubblesAreaContainer";
                instance.bubblesAreaContainer = go;
                go.transform.position = new Vector3 (-10f, 0f, 0f);
            }
            return instance;
        }
    }

    /// <summary>
    /// Any existing controllers are destroyed first, because Dictionary.Add would fail on keys
    /// already present. bubblesData is then replaced by a copy of data, with a controller built for
    /// each slot by kind.
    /// </summary>
    public void Init (Dictionary<int, BubbleInfo> data) {
        if (bubblesArray.Count > 0) {
            CleanGameArea ();
        }
        bubblesData = new Dictionary<int, BubbleInfo>();
        foreach (KeyValuePair<int, BubbleInfo> item in data) {
            bubblesData [item.Key] = item.Value;
            CreateBubble (item.Key, item.Value);
        }
    }

    /// <summary>
    /// bubblesData is cleared only when controllers existed; otherwise only keys 1 to
    /// GBB.gameAreaSize are overwritten. Every slot gets a clear controller.
    /// </summary>
    public void Init () {
        if (bubblesArray.Count > 0) {
            CleanGameArea ();
            bubblesData.Clear ();        
        }
        BubbleInfo info = new BubbleInfo ();
        info.bubbleSpecial = BubbleSpec.NONE;
        for (int i = 1; i <= GBB.gameAreaSize; i++) {
            bubblesData [i] = info;
            bubblesArray.Add (i, new BubbleClear (i, info));
        }
    }

    /// <summary>
    /// Shifts the layout down by one band. With gameAreaWidth 8 the band is 15 slots, so old slot 1
    /// becomes 16 and old slot 3 becomes 18, while new slots 1 to 15 get clear controllers
    /// directly.
    /// </summary>
    private void AddTopLines () {
        Dictionary<int, BubbleInfo> newBublesData = new Dictionary<int, BubbleInfo>();
        int firstIndex;
        BubbleInfo info = new BubbleInfo ();
        info.bubbleSpecial = BubbleSpec.NONE;
        
        for (int index = 1; index <= GBB.gameAreaWidth * 2 - 1; index++) {
            newBublesData [index] = info;
            bubblesArray.Add(index, new BubbleClear(index, info));
        }

        firstIndex = 0;
        int lengthItems = bubblesData.Count;
        // Reads old keys 1 through Count, so the layout is expected to run from 1 without gaps.
        for (int index = 1; index <= lengthItems; index++) {
            firstIndex = index + (GBB.gameAreaWidth * 2 - 1);
            newBublesData [firstIndex] = bubblesData [index];
            CreateBubble (firstIndex, bubblesData [index]);
        }

        // The old dictionary is swapped out only after every shifted controller has been built
        // from it.
        bubblesData = newBublesData;
    }

    /// <summary>
    /// Appends a band of empty slots after the current count, then builds controllers for all
    /// slots. For example, 30 slots and a width of 8 add keys 31 to 45.
    /// </summary>
    private void AddBottomLines () {
        BubbleInfo info = new BubbleInfo ();
        info.bubbleSpecial = BubbleSpec.NONE;
        int firstIndex = bubblesData.Count;
        for (int index = firstIndex + 1; index <= firstIndex + (GBB.gameAreaWidth * 2 - 1); index++) {
            bubblesData [index] = info;
        }

        for (int index = 1; index <= bubblesData.Count; index++) {
            CreateBubble (index, bubblesData [index]);
        }
    }

    private void CreateBubble (int index, BubbleInfo data) {
        // A NONE slot gets a clear bubble, as Init and AddTopLines give empty slots, so AddLines
        // rebuilds them too; BASE and kinds ordered after it are built as bubbles.
        if (data.bubbleSpecial == BubbleSpec.BASE) {
            bubblesArray.Add (index, new BubbleStandart (index, data));
        } else if (data.bubbleSpecial > BubbleSpec.BASE) {
            bubblesArray.Add (index, new BubbleSpecial (index, data));
        } else {
            bubblesArray.Add (index, new BubbleClear (index, data));
        }
    }

    /// <summary>
    /// Only controllers are destroyed; bubblesData is kept so AddLines can rebuild from it.
    /// </summary>
    private void CleanGameArea () {
        if (bubblesArray.Count > 0) {
            foreach (KeyValuePair<int, BubbleController> item in bubblesArray) {
                item.Value.DestroyBubble ();
            }
            bubblesArray.Clear ();
        }
    }

    public void ShowBubbles () {
        ShowBubbles (startPosition);
    }

    /// <summary>
    /// The parameter shadows the field, so it is stored explicitly for the parameterless overload
    /// and AddLines to reuse.
    /// </summary>
    public void ShowBubbles (Vector3 startPosition) {
        this.startPosition = startPosition;
        if (bubblesArray.Count > 0) {
            foreach (KeyValuePair<int, BubbleController> item in bubblesArray) {
                item.Value.ShowBubble (startPosition);
            }
        }
    }

    /// <summary>
    /// Both helpers add controllers under existing keys, so all controllers must be destroyed
    /// first. Any other position string rebuilds no controllers.
    /// </summary>
    public void AddLines (string position) {
        CleanGameArea ();
        if (position == "top") {
            AddTopLines ();
        }
        if (position == "bottom") {
            AddBottomLines ();
        }
        ShowBubbles (startPosition);
    }

    /// <summary>
    /// Returns the highest key whose kind isn't NONE, or 0 if every slot is empty. For example,
    /// bubbles in slots 3 and 12 give 12.
    /// </summary>
    public int GetMaxBubbleIndex () {
        int maxIndex = 0;
        foreach (KeyValuePair<int, BubbleInfo> item in bubblesData) {
            if (item.Value.bubbleSpecial != BubbleSpec.NONE && item.Key > maxIndex) {
                maxIndex = item.Key;
            }
        }
        return maxIndex;
    }
}
