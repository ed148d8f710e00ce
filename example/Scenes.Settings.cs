// What the settings' part of the game needs of the scene: the level HUD used when the screen is
// portrait (MainGameVertical, a Canvas object of the scene: nothing in the code loads it, its own
// Start subscribes it to the game's events), with its goal icons and the collect goal's caption, and
// its sound menu (SoundSettings);
// and the tutorial prefab's tap button (its background, which shows on tap steps only).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void SetUpSettings(GameObject canvas, GameObject level)
	{
		MainGameVertical hud = Make("MainGameVertical", canvas.transform).AddComponent<MainGameVertical>();
		// One goal icon for each task type.
		hud.items = Sprites("taskIcon", 4);
		// The collect goal's caption, in its panel (shown on collect levels only).
		hud.tfIngridText = Make("tfIngridText", hud.transform.Find("info/targetIngradients")).AddComponent<Text>();

		Tutorial tutorial = Resources.Load<GameObject>("Prefabs/Tutorial").GetComponent<Tutorial>();
		ButtonCall tap = tutorial.transform.Find("popupBG").gameObject.AddComponent<ButtonCall>();
		tap.target = tutorial;
		tap.method = "OnTapButtonClick";
	}
}

/// <summary>
/// A button's On Click entry in a prefab: the button calls the target's method of that name. A copy
/// of the prefab keeps the entry, pointed at its own target.
/// </summary>
public class ButtonCall : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(() => target.SendMessage(method));
	}
}
