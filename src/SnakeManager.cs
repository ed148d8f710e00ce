/*
 * Keeps a hidden, inert object until StartEffect detaches it, shows it, makes it physical and
 * pushes it sideways with an impulse of force. It destroys itself after deleting a
 * BonusObjectManager it hits, or once started and below y -10.
 */
using UnityEngine;

public class SnakeManager : MonoBehaviour {

	Transform mainTransform;
	Rigidbody2D rigidBody2D;
	SpriteRenderer spriteRender;
	CircleCollider2D collider2d;
	bool start;

	void Awake()
	{
		mainTransform = transform;
		rigidBody2D = GetComponent<Rigidbody2D> ();
		spriteRender = GetComponent<SpriteRenderer> ();
		collider2d = GetComponent<CircleCollider2D> ();
		rigidBody2D.isKinematic = true;
		spriteRender.enabled = false;
		collider2d.enabled = false;
	}

	public void StartEffect(int force)
	{
		start = true;
		mainTransform.parent = null;
		rigidBody2D.isKinematic = false;
		spriteRender.enabled = true;
		collider2d.enabled = true;
		rigidBody2D.AddForce (new Vector2(force, 0), ForceMode2D.Impulse);
	}

	void OnCollisionEnter2D(Collision2D collision) {
		BonusObjectManager bonusBubble = collision.gameObject.GetComponent<BonusObjectManager>();
		if (bonusBubble == null) {
			return;
		}
		bonusBubble.Delete ();
		Destroy (transform.gameObject);
	}

	void Update() {
		if (!start)
			return;
		if (mainTransform.position.y < -10) {
			Destroy (mainTransform.gameObject);
		}
	}
}
