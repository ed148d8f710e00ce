using UnityEngine;
using System.Collections;

public class BuyExtraBubbles : MonoBehaviour {
	private Transform mainTransform;
	private Vector3 bot_position = new Vector3 (0, -1.5f, -2);
	private Vector3 top_position = new Vector3 (0, -0.3f, -2);
	private BoxCollider2D interactiv;
	private Vector3 anim_target;

	void Awake () {
		mainTransform = transform;
		interactiv = GetComponent<BoxCollider2D> ();
	}
		
	void OnMouseDown () {
		// Off before Pay, which runs at once unless signed in (else when the sync returns); Pay
		// turns it back on only when coins are short.
		interactiv.enabled = false;
		// Signed-in users get their coin balance refreshed from the server first, and the server
		// balance is saved only after a purchase succeeds.
		if (Main.user.lastLoginId != string.Empty) {
			ServerAPI.SyncCoin ((json) => {
				Main.user.ruby = (int)json ["coins"].n;
				if (Pay ()) {
					ServerAPI.SaveBalance ((obj) => { }, 0);
				}
			});
		} else {
			Pay ();
		}
	}

	bool Pay(){
		int price = ShopGoods.GetItemPrice(Booster.ITEM_EXTRA_BUBBLES);
		if( Main.user.ruby >= price){
			Main.user.ruby-= price;
			this.StartCoroutine(OnBoosterBought());
			EventAnalysis.flurryController.Events(EventAnalysis._Extra_Bubble, new string[] {"level", Level.Instance.current.id.ToString()} );
			return true;
		}else{
			Bank.Instance.InitInfo(TypeBank.Rubys, EventAnalysis.EXTRA_MOVES_PRE);
			interactiv.enabled = true;
			return false;
		}
	}

	public IEnumerator OnBoosterBought()
	{
		Hide ();
		yield return null;
		// Hide starts first and yields one frame before ten bubbles are added and the empty-stash
		// check runs again.
		LevelManager.Instance.shotManager.AddBubbles(10, true);
		this.StartCoroutine (LevelManager.Instance.shotManager.CheckForNoBubbles ());
	}

	public void Init() {
		mainTransform.localPosition = bot_position;
	}

	public void Show(){
		// Once the level is complete the button stays out of view, and cannot be clicked.
		if(!LevelManager.Instance.complete) {
			StartCoroutine (Anim (top_position));
			interactiv.enabled = true;
		}
	}

	public void Hide(){
		StartCoroutine (Anim (bot_position));
	}
	public void OnMouseEnter () {
		GBB.UseGUI = true;
	}
	public void OnMouseExit () {
		GBB.UseGUI = false;
	}
		

	IEnumerator Anim(Vector3 to_pos){
		// The loop compares y exactly, and MoveTowards ends exactly on the target, so it finishes
		// at a speed of 1 unit per second; a later move to another place ends it.
		anim_target = to_pos;
		while (anim_target == to_pos && mainTransform.localPosition.y != to_pos.y) {
			mainTransform.localPosition = Vector3.MoveTowards (mainTransform.localPosition, to_pos, Time.deltaTime);
			yield return null;
		}
	}
}
