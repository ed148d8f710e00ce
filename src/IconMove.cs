using UnityEngine;

/// <summary>
/// The player's avatar flying on the map from the level just completed to the next level's chip.
/// </summary>
public class IconMove : MonoBehaviour {

	private static IconMove _instance;

	/// <summary>
	/// The avatar picture that flies.
	/// </summary>
	public SpriteRenderer icon;

	/// <summary>
	/// Seconds the flight takes; the chip animations around it last 0.8 s.
	/// </summary>
	public float duration = 0.8f;

	private LevelChip target;
	private Vector3 startPosition;
	private float time;

	public static IconMove Instance {
		get {
			if (_instance == null) {
				// The scene's avatar is preferred; a new empty one is made only as a fallback.
				_instance = FindObjectOfType<IconMove>();
				if (_instance == null) {
					GameObject go = new GameObject("IconMove");
					_instance = go.AddComponent<IconMove>();
				}
			}
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
	}

	/// <summary>
	/// Takes the avatar off the given chip and flies it to the chip of the next level, which shows
	/// the avatar when it lands.
	/// </summary>
	public void StartMove (LevelChip from) {
		target = Map.Instance.GetLevelChipById(from.id + 1);
		if (target == null)
			return;
		icon.sprite = from.icon.sprite;
		startPosition = from.iconHolder.transform.position;
		transform.position = startPosition;
		from.iconHolder.gameObject.SetActive(false);
		time = 0;
		gameObject.SetActive(true);
	}

	void Update () {
		if (target == null)
			return;
		time += Time.deltaTime;
		float t = Mathf.Clamp01(time / duration);
		transform.position = Vector3.Lerp(startPosition, target.iconHolder.transform.position, t);
		if (t >= 1) {
			target.iconHolder.gameObject.SetActive(true);
			target = null;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hidden mid-flight (the map is left), the avatar lands at once.
	/// </summary>
	void OnDisable () {
		if (target != null) {
			target.iconHolder.gameObject.SetActive(true);
			target = null;
		}
	}
}
