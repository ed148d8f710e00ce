/*
 * In-level booster button. Awake caches child parts by name, and Initialize then puts the
 * booster's icon on the button and, if a BubleAnimation child exists, on its hidden animated copy.
 * Activate does nothing unless the level allows play and the pointer controller allows showing.
 * Otherwise it opens a purchase offer when no boosters are owned, or uses one. UpdateCount keeps
 * the count text and badges in step with booster.count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterIcon : MonoBehaviour {

	public Booster booster;
	
	public Button button;
	public Image boosterIcon;
	public  GameObject boosterAnimation;

	public Image bubble;
	public Text tf_count;
	public Image countBox;
	public Image add;
	
	private Image animIcon;
	private Text tf_animCount;
	private GameObject main;

	internal virtual void Awake () {
		countBox = transform.FindChild("Count").GetComponent<Image>();
		add = transform.FindChild("add").GetComponent<Image>();
		
		tf_count = countBox.transform.FindChild("tf_count").gameObject.GetComponent<Text>();
		boosterIcon = transform.FindChild("BoosterIcon").GetComponent<Image>();
		bubble = GetComponent<Image> ();
		button = GetComponent<Button> ();
		main = gameObject;
	}
	
	/// <summary>
	/// Passing false skips wiring the click to Activate, so the caller handles clicks. The icon is
	/// looked up again because Initialize may run on fields not set by Awake.
	/// </summary>
	public virtual void Initialize (bool baseClass = true) {
		if (baseClass) {
			button = GetComponent<Button> ();
			button.onClick.AddListener (Activate);
		}
		boosterIcon = transform.FindChild ("BoosterIcon").GetComponent<Image> ();
		booster.SetIcon (boosterIcon);

		if (transform.FindChild ("BubleAnimation") != null) {
			boosterAnimation = transform.FindChild ("BubleAnimation").gameObject;
			boosterAnimation.SetActive (false);

			animIcon = transform.FindChild ("BubleAnimation/shop_bubble3_light/BoosterIcon")
				.GetComponent<Image> ();
			tf_animCount = transform.FindChild ("BubleAnimation/shop_bubble3_light/Count/tf_count")
				.GetComponent<Text> ();

			booster.SetIcon (animIcon);
		}

		UpdateCount ();
	}
	
	void Update () {
	
	}
	
	public virtual void UpdateCost () {
		
	}
	
	public void DisableBooster () {
		main.SetActive(false);
	}
	
	public void EnableBooster () {
		main.SetActive(true);
	}
	
	public void _Lock()
	{
		countBox.enabled = false;
		add.enabled = false;
		tf_count.enabled = false;
		boosterIcon.enabled = false;
	}
	
	public void Activate () {
		if ((LevelManager.Instance.allowPlay)&&(PointerController.Instance.allowShow))
		{
			// No boosters left: the click is logged with the level, booster type and shop price,
			// and the offer opens with false as its second argument, where BoosterMenu passes
			// true.
			if(booster.count <= 0) 
			{
				var price = ShopGoods.GetItemPrice(booster.id);
				EventAnalysis.flurryController.Events(EventAnalysis._Buy_Booster_Click, "level", Level.Instance.current.id.ToString(),"boost", booster.type.ToString(), "price", price.ToString());
				BoosterOffer.Instance.InitInfo(booster, false);	
			}
			else
			{
    			// A non-repeatable booster disables this button and greys its icon before
    			// activation, so it can't be clicked again here.
    			if (!booster.repeat)
    			{
    				button.interactable = false;
					DisplayUtils.DesaturateImage(boosterIcon);
    			}
    
    			booster.activate();
			}
			
		}
	}
	
	/// <summary>
	/// Greys icon, count box and bubble and detaches Activate. The button stays interactable, but
	/// clicking it no longer does anything.
	/// </summary>
	public virtual void Deactivate () {
		
		DisplayUtils.DesaturateImage(boosterIcon);
		DisplayUtils.DesaturateImage(countBox);
		DisplayUtils.DesaturateImage(GetComponent<Image>());
		button.onClick.RemoveListener (Activate);
	}
	
	/// <summary>
	/// The listener is removed before the button component is destroyed, and the GameObject goes
	/// last.
	/// </summary>
	public void DestroyObject () {
		button.onClick.RemoveListener (Activate);
		Destroy(boosterIcon);
		Destroy(tf_count);
		Destroy(countBox);
		Destroy(button);
		Destroy(gameObject);
	}

	internal void UpdateCount()
	{
        // Count 0 shows the add badge and a positive count shows the count box. A negative count
        // hides both. The animated copy's text only exists when BubleAnimation was found.
        add.gameObject.SetActive(booster.count == 0);
        countBox.gameObject.SetActive(booster.count > 0);
		tf_count.text = booster.count.ToString();
		if (tf_animCount != null) {
			tf_animCount.text = tf_count.text;
		}
	}
}
