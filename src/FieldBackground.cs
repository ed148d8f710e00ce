/*
 * Sets the in-game background sprite for the current level's episode and scales it to the screen
 * width. SetEpisodeBG loads a background and a matching hat sprite by the episode's icon number,
 * then resizes. The resize also runs on every screen-size event. SetShadow dims or restores the
 * background tint.
 */
using UnityEngine;

public class FieldBackground : MonoBehaviour
{
    public static FieldBackground instance;

    SpriteRenderer spriteRenderer;
    public SpriteRenderer hat_spider;

    public Sprite mainBackground;

    Transform mainTransform;

    public void Awake()
    {
        instance = this;
        mainTransform = transform;
        spriteRenderer = GetComponent<SpriteRenderer>();
        GameEvents.OnScreenSizeChanged += ResizeSpriteToScreen;
    }

    public void SetEpisodeBG()
    {
        int epNumber;
        // Episode ids 0 and -1 get a randomly chosen episode's background; any other id is
        // 1-based, so id 3 reads episodesInfo[2].
        if (Level.Instance.current.episodeId == 0 || Level.Instance.current.episodeId == -1)
        {
            epNumber = Map.Instance.episodesInfo[Random.Range(0, Map.Instance.episodesInfo.Count - 1)].GetIcon;
        }
        else {
            epNumber = Map.Instance.episodesInfo[Level.Instance.current.episodeId - 1].GetIcon;
        }

        spriteRenderer.sprite = Resources.Load<Sprite>("IngameBackgrounds/" + epNumber);
        hat_spider.sprite = Resources.Load<Sprite>("IngameBackgrounds/hat_" + epNumber);
        
        ResizeSpriteToScreen();
    }

    // Set the currently loaded sprite to fullscreen
    void ResizeSpriteToScreen()
    {
        // The scale is always computed from mainBackground's width, not from the loaded sprite.
        // Example: orthographicSize 5 at 1920x1080 gives a world height of 10 and a width of about
        // 17.78; with a sprite width of 8.89 the scale is 2 on both x and y.
        if (spriteRenderer.sprite == null) return;

        mainTransform.localScale = new Vector3(1f, 1f, 1f);
        
        // Get the sprites bounds
        float spriteWidth = mainBackground.bounds.size.x;

        //FIND SCALE
        
        float worldScreenHeight = Camera.main.orthographicSize * 2;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        float scale = worldScreenWidth;

        // Resize the sprite to fill the screen
        mainTransform.localScale = new Vector3(scale / spriteWidth, scale / spriteWidth, 1f);
    }

    internal void SetShadow(bool enabled)
    {
        // Enabled multiplies the sprite's colors by 0.3, leaving it at 30% brightness; disabled
        // restores white, which shows the sprite unchanged.
        spriteRenderer.color = enabled ? new Color(0.3f, 0.3f, 0.3f) : new Color(1f, 1f, 1f);
    }
}
