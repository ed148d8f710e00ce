using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The update logic is the same as SimpleTween, but there is no time limit: the tween ends only on
/// overshoot or arrival.
/// </summary>
public class SimpleTweenOld
{
	Transform obj;
	Vector2 position;
	float timeSeconds;
	bool isMoving;
	float moveSpeed;
	
	Action finishCallback, stepCallback;
	
	public SimpleTweenOld (Transform obj, Vector2 position, float timeSeconds, Action finishCallback, Action stepCallback)
	{
		this.obj = obj;
		this.position = position;
		this.timeSeconds = Math.Max (timeSeconds, 0.0001f);
		this.finishCallback = finishCallback;
		this.stepCallback = stepCallback;
		
		moveSpeed = Vector2.Distance (position, new Vector2 (obj.transform.position.x, obj.transform.position.y)) / this.timeSeconds;
		this.isMoving = true;
	}
	
	public static List<SimpleTweenOld> tweeners = new List<SimpleTweenOld> ();
	
	public static void TweenTo(Transform obj, Vector2 position, float timeSeconds, Action finishCallback = null, Action stepCallback = null)  
	{
		SimpleTweenOld tween = new SimpleTweenOld (obj, position, timeSeconds, finishCallback, stepCallback);
		tweeners.Add (tween);
	}
	
	public static void Update() {
		// A copy: a tween that ends removes itself from the list during the loop.
		new List<SimpleTweenOld> (tweeners).ForEach (delegate(SimpleTweenOld tween) {
			tween.UpdateTween ();
		});
		
	}
	
	public void UpdateTween(){
		// If the tween is not moving these stay 0. The arrival check then sees distXY < 0.01 and
		// removes the tween.
		float distX = 0;
		float distY = 0;
		float distXY = 0;
		if(isMoving) 
		{
			distX = obj.transform.position.x - position.x;
			distY = obj.transform.position.y - position.y;
			// Direction is recomputed every frame, so the object follows the target's current
			// position.
			distXY = Vector2.Distance(new Vector2(obj.transform.position.x, obj.transform.position.y), position);
			
			// If the object already sits on the target, distXY is 0: it stays, and the arrival
			// check ends the tween.
			float newX = obj.transform.position.x - (distXY > 0 ? distX / distXY : 0) * moveSpeed * Time.deltaTime;
			float newY = obj.transform.position.y - (distXY > 0 ? distY / distXY : 0) * moveSpeed * Time.deltaTime;
			obj.transform.position = new Vector3(newX, newY, obj.transform.position.z);
			
			if (stepCallback != null)
				stepCallback ();
		}
		
		// Overshoot on either axis counts as arrival: distX and distY are still the distances
		// before this step, so a sign that no longer matches the side the object is on means it
		// passed the target.
		if ( (distX > 0 && obj.transform.position.x < position.x) || 
			(distX < 0 && obj.transform.position.x > position.x) 
		    || (distY > 0 && obj.transform.position.y < position.y) || 
		    (distY < 0 && obj.transform.position.y > position.y) 
		    || distXY < 0.01f) {
			
			isMoving = false;
		}
		
		if (isMoving == false) {
			// The tween is removed from the shared list; Update iterates over a copy of it.
			tweeners.Remove (this);
			if (this.finishCallback != null)
				this.finishCallback();
		}				
		
	}
}
