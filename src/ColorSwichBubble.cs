/*
 * Two-color bubble that flips between a color and its partner on each SetColor call, using a
 * transition sprite for each direction.
 */
using UnityEngine;

public class ColorSwichBubble : BaseBubble {

	private int nextColor;
	private bool initSprite;
	private Sprite[] states = new Sprite[2];
	private int[] colors = new int[2];
    private bool baseState = true;
	protected override void Awake ()
	{
		base.Awake();
		mainTransfrom.localScale = new Vector3(2, 2, 1);

	}
	public override void SetColor (int color)
	{
		_color = color;
        // find next color
        if (!initSprite) {
            initSprite = true;
			// Runs once: colors pair by position in the level list, 0 with 1 and 2 with 3, so a
			// color at index 3 pairs with the one at index 2.
			var index = Level.Instance.colorLevel.FindIndex(inx => inx == color);
			var partnerIndex = index % 2 == 0 ? index + 1 : index - 1;
			nextColor = Level.Instance.colorLevel[partnerIndex];

			// get sprite
			colors[0] = color;
			colors[1] = nextColor;
			var start = LevelResourcesManager.Instance.GetNameByIndex(color);
			var end = LevelResourcesManager.Instance.GetNameByIndex(nextColor);
			var name = start + "_" + end;
			states[0] = LevelResourcesManager.Instance.GetSwitchColor(name);
			name = end + "_" + start;
			states[1] = LevelResourcesManager.Instance.GetSwitchColor(name);
		}
        
        // After setup the argument is ignored: calls alternate between the first color and its
        // partner, with the matching sprite.
        spriteRenderer.sprite = baseState ? states[0] : states[1];
        _color = baseState ? colors[0] : colors[1];
        baseState = !baseState;
	}
	public override void Blow ()
	{
		base.Blow ();
	}
	public int GetNewColor()
	{
		return _color;
	}

	public void ChangeState()
	{
		SetColor(nextColor);
	}
	void DestroyBubble()
	{
		Destroy(destroyGO.gameObject);
	}

}
