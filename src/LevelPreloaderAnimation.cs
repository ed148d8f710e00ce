using UnityEngine;

/// <summary>
/// Loading overlay shown while a level loads or a purchase waits for an answer. While it shows,
/// showLoading is true and Main ignores the back key.
/// </summary>
public class LevelPreloaderAnimation : MonoBehaviour {

	private static LevelPreloaderAnimation _instance;

	/// <summary>
	/// The overlay itself: it covers the screen and blocks taps while shown.
	/// </summary>
	public GameObject loading;

	public bool showLoading;

	public static LevelPreloaderAnimation Instance {
		get {
			if (_instance == null) {
				// The scene's overlay is preferred; a new empty one is made only as a fallback.
				_instance = FindObjectOfType<LevelPreloaderAnimation>();
				if (_instance == null) {
					GameObject go = new GameObject("LevelPreloaderAnimation");
					_instance = go.AddComponent<LevelPreloaderAnimation>();
				}
			}
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// true shows the overlay, false hides it.
	/// </summary>
	public void Init (bool show) {
		showLoading = show;
		loading.SetActive(show);
	}
}
