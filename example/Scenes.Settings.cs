// What the settings' part of the game needs of the scene: the level HUD used when the screen is
// portrait (MainGameVertical, a Canvas object of the scene: nothing in the code loads it, its own
// Start subscribes it to the game's events), with its goal icons and its sound menu (SoundSettings).
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpSettings(GameObject canvas, GameObject level)
	{
		MainGameVertical hud = Make("MainGameVertical", canvas.transform).AddComponent<MainGameVertical>();
		// One goal icon for each task type.
		hud.items = Sprites("taskIcon", 4);
	}
}
