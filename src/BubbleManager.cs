/*
 * Drives one bubble's movement and reactions: it nudges bodies that hit it, and exposes coroutines
 * that fly the bubble to a point and then destroy it, turn it away from a point and back, or
 * trigger its Blow. LagoLookBack restores the rotation saved by LagoLookAtPoint, so it must run
 * after it.
 */
using UnityEngine;
using System.Collections;

public class BubbleManager : MonoBehaviour
{
	public	BubbleController bubbleController;
	public	int bubbleIndex;
	public	int bubbleScoreTimes = 1;
    private int bubbleScore;
	private	Quaternion defRotation;
    public int type;

	
	private Transform mainTransform;
	
	void Awake()
	{
		mainTransform = transform;
	}
    public int BubbleScore {
        set { bubbleScore = value; }
        get { return bubbleScore; }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        var bubble = collision.gameObject;
        var rigidbody = bubble.GetComponent<Rigidbody2D>();
        if (rigidbody != null) {
            // Pushes the other body away along the contact normal with an impulse of 4; if they
            // met faster than 15, its velocity is also cut by a third, e.g. 30 becomes 20.
            rigidbody.AddForce(-collision.contacts[0].normal*4f, ForceMode2D.Impulse);
            if (collision.relativeVelocity.magnitude > 15f) {
                rigidbody.velocity /= 1.5f;
            }
        }
    }

	public IEnumerator MoveAndKill(Vector3 endLocalPosition)
	{
		mainTransform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
		yield return StartCoroutine(MoveBubbleTo(endLocalPosition));
		bubbleController.DestroyBubble();
	}
	
	private IEnumerator MoveBubbleTo(Vector3 endLocalPosition)
	{
		float t = 0;
		// t reaches 1 after distance/2 seconds, e.g. 2 seconds for distance 4; since each lerp
		// starts from the current position, the bubble covers most of the way early.
		var rate = 2f/Vector3.Distance(mainTransform.localPosition, endLocalPosition);
		while(t < 1f)
		{
			t += Time.deltaTime  * rate;
			mainTransform.localPosition = Vector3.Lerp(mainTransform.localPosition, endLocalPosition, t);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	public IEnumerator LagoLookAtPoint(Vector3 pointPosition)
	{
		var anims = mainTransform.GetComponentsInChildren<Animation>();
		if(anims.Length > 0)
		{
		Animation anim = anims[0];
		
		anim.Play();
		}

		
		defRotation = mainTransform.rotation;
		float t = 0;
		
		while(t < 1f)
		{
			var goalRotation = Quaternion.LookRotation(mainTransform.position - pointPosition);
			mainTransform.rotation = Quaternion.Slerp(mainTransform.rotation, goalRotation, t);
			t += Time.deltaTime * 2;
			yield return new WaitForEndOfFrame();
		}
		
		
	}
	
	 
	public IEnumerator LagoBadaBoom()
	{
		bubbleController.baseBubble.Blow();
		yield return new WaitForEndOfFrame();
	}
	
	public IEnumerator LagoLookBack()
	{
		float t = 0;
		
		while(t < 1f)
		{
			mainTransform.rotation = Quaternion.Slerp(mainTransform.rotation, defRotation, t);
			t += Time.deltaTime * 2;
			yield return new WaitForEndOfFrame();
		}
	}
	
}
