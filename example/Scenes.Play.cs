// What playing a level needs of the scene and its prefabs: the urns under the field that catch
// falling bubbles, the extra-bubbles button by the shooter, the field's background, the praise messages, the HUD and failure-dialog arrays the code indexes, and the failed dialog's skip captions.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public const int Urns = 5;

	static partial void SetUpPlay(GameObject canvas, GameObject level)
	{
		LevelManager levelManager = level.GetComponent<LevelManager>();

		// The urns: a row of trigger boxes across the field's width, below the shooter, each
		// scoring what it catches (LevelManager drops them in with the field), pegs between them.
		GameObject barriers = Make("Barriers", level.transform);
		barriers.transform.localPosition = new Vector3(0f, -0.6f, 0f);
		levelManager.Barriers = barriers.transform;
		levelManager.barriersPosition = barriers.transform.localPosition;
		float width = 19f / Urns;
		for (int i = 0; i < Urns; i++)
		{
			GameObject urn = Make("Urn" + (i + 1), barriers.transform);
			// A layer of their own: falling bubbles (layer 10) pass through layer 0.
			urn.layer = 24;
			urn.transform.localPosition = new Vector3(-9.5f + width * (i + 0.5f), 0f, 0f);
			BoxCollider2D box = urn.AddComponent<BoxCollider2D>();
			box.size = new Vector2(width - 1f, 1f);
			box.isTrigger = true;
			BarrelManager barrel = urn.AddComponent<BarrelManager>();
			barrel.bochkaId = i + 1;
			barrel.flyUpTextPrefab = Make("flyUpText", urn.transform);
			barrel.flyUpTextPrefab.AddComponent<TextMesh>();
			barrel.flyUpTextPrefab.SetActive(false);
		}

		// Pegs over the rims between the urns, so a bubble drops into one urn only.
		for (int i = 1; i < Urns; i++)
		{
			GameObject peg = Plain("Peg" + i, barriers.transform, new Vector3(-9.5f + width * i, 0.3f, 0f), 8);
			peg.AddComponent<CircleCollider2D>().radius = 0.5f;
		}

		// The button under the shooter that buys ten more bubbles (OnMouseDown on its box).
		GameObject extra = Make("BuyExtraBubbles", levelManager.shotManager.transform);
		extra.transform.localPosition = new Vector3(0f, -1.5f, -2f);
		extra.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 1f);
		extra.AddComponent<BuyExtraBubbles>();

		// The HUD's finish-line markers (one per top-row cell to clear) and their two icons.
		MainGame hud = Resources.Load<GameObject>("Prefabs/MainGame").GetComponent<MainGame>();
		hud.typeIco = Sprites("finishLine", 2);
		hud.items = new UnityEngine.UI.Image[GameConfig.COUNT_BUBBLE_FINAL];
		for (int i = 0; i < hud.items.Length; i++)
			hud.items[i] = Make("item" + (i + 1), hud.transform).AddComponent<UnityEngine.UI.Image>();

		// The HUD's settings menu with its sound and music icons.
		hud.menu = Make("menu", hud.transform).AddComponent<SettingsMenu>();
		hud.menu.soundIcons = Sprites("sound", 2);
		hud.menu.musicIcons = Sprites("music", 2);

		// The field's background picture, set for the level's episode.
		GameObject background = Make("FieldBackground", level.transform);
		background.transform.localPosition = new Vector3(0f, 6.8f, 10f);
		background.AddComponent<SpriteRenderer>();
		background.AddComponent<FieldBackground>();

		// The praise messages shown on long streaks and big bursts.
		GameObject greetings = Make("GreetingManager", canvas.transform);
		GreetingManager greetingManager = greetings.AddComponent<GreetingManager>();
		greetingManager.greetings = new GameObject[3];
		for (int i = 0; i < greetingManager.greetings.Length; i++)
		{
			greetingManager.greetings[i] = Make("Greeting" + (i + 1), greetings.transform);
			greetingManager.greetings[i].SetActive(false);
		}

		// The failure dialog's icon and its size for each LevelFailedType.
		LevelFailedIngame failed = Resources.Load<GameObject>("Prefabs/LevelFailedIngame").GetComponent<LevelFailedIngame>();
		failed.typeWindowsIco = Sprites("failedType", 5);
		failed.sizeIcons = new Vector2[] { new Vector2(200f, 200f), new Vector2(200f, 200f), new Vector2(200f, 200f), new Vector2(200f, 200f), new Vector2(200f, 200f) };

		// The level failed dialog's skip caption and price sit on its skip button.
		LevelFailed lost = Resources.Load<GameObject>("Prefabs/LevelFailed").GetComponent<LevelFailed>();
		lost.buttonSkip = Make("buttonSkip", lost.transform).AddComponent<Button>();
		lost.tf_Skip = Make("tf_Skip", lost.buttonSkip.transform).AddComponent<Text>();
		lost.tf_skip_cost = Make("tf_skip_cost", lost.buttonSkip.transform).AddComponent<Text>();
	}
}
