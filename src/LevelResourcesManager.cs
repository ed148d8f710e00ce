using UnityEngine;

/// <summary>
/// Art the field looks up by colour: the shared material of the colour-switch bubbles and their
/// "from_to" sprites.
/// </summary>
public class LevelResourcesManager
{
	private static LevelResourcesManager _instance;
	public static LevelResourcesManager Instance {
		get {
			if (_instance == null) {
				_instance = new LevelResourcesManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Names of the colour codes 2 to 6 (the codes ScoreEffects and LockBubble tint).
	/// </summary>
	private static readonly string[] colorNames = new string[] {"green", "blue", "purple", "yellow", "red"};

	private Material _swichColorMat;

	/// <summary>
	/// The material all colour-switch bubbles share; the turn events darken and brighten it around
	/// a colour swap.
	/// </summary>
	public Material SwichColorMat {
		get {
			if (_swichColorMat == null) {
				_swichColorMat = Resources.Load<Material>("Materials/SwichColorMat");
			}
			return _swichColorMat;
		}
	}

	/// <summary>
	/// The name of a colour code, e.g. 2 is "green"; other codes give "color" plus the code.
	/// </summary>
	public string GetNameByIndex(int index) {
		if (index >= 2 && index - 2 < colorNames.Length) {
			return colorNames[index - 2];
		}
		return "color" + index;
	}

	/// <summary>
	/// The sprite of a colour-switch bubble going between two colours, named "from_to", e.g.
	/// "green_blue".
	/// </summary>
	public Sprite GetSwitchColor(string name) {
		return Resources.Load<Sprite>("Bubbles/ColorSwich/" + name);
	}
}
