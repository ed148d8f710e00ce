/*
 * Checks that CameraControls raises GameEvents.OnScreenSizeChanged once after the screen turns
 * upright, and not on the first frame at the starting size.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CameraControlsTests
{
	[Fact]
	public void TurningTheScreenTellsTheDialogsToRescale()
	{
		Engine.Reset();
		GameEvents.Initialize();
		int changes = 0;
		GameEvents.OnScreenSizeChanged += () => changes++;
		new GameObject("Main Camera").AddComponent<CameraControls>();
		Engine.Frame();
		Assert.Equal(0, changes);

		Engine.ScreenWidth = 720;
		Engine.ScreenHeight = 1280;
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(1, changes);
	}
}
