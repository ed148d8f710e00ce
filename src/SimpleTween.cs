using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves an object in a straight line at constant speed. Every tween sits in a static list, and
/// that list is advanced only when the static Update is called.
/// </summary>
public class SimpleTween
{
	Component obj;
	Vector2 position;
	float timeSeconds, timeTweening;
	bool isMoving;
	bool firstIteration = true;
	float moveSpeed;
	float distX, distY, distXY;

	Action finishCallback, stepCallback;

	public SimpleTween (Component obj, Vector2 position, float timeSeconds, Action finishCallback, Action stepCallback, EaseFunctionType easing = EaseFunctionType.EASE_NONE)
	{
		this.obj = obj;
		this.position = position;
		// The floor avoids a division by zero when computing speed. For example, 2 units over 0.5
		// s gives a speed of 4 units per second.
		this.timeSeconds = Math.Max (timeSeconds, 0.0001f);
		this.timeTweening = timeSeconds;
		this.finishCallback = finishCallback;
		this.stepCallback = stepCallback;

		// Speed comes from the distance at construction time. If the object moves before its first
		// update, the duration changes.
		moveSpeed = Vector2.Distance (position, new Vector2 (obj.transform.position.x, obj.transform.position.y)) / this.timeSeconds;

		this.isMoving = true;
	}

	public static List<SimpleTween> tweeners = new List<SimpleTween> ();

	public static SimpleTween TweenTo(Transform obj, Vector2 position, float timeSeconds, Action finishCallback = null, Action stepCallback = null)
	{
		SimpleTween tween = new SimpleTween(obj, position, timeSeconds, finishCallback, stepCallback, EaseFunctionType.EASE_NONE);
		tweeners.Add (tween);

		return tween;
	}
	
	public static SimpleTween TweenTo(RectTransform obj, Vector2 position, float timeSeconds, Action finishCallback = null, Action stepCallback = null, EaseFunctionType easing = EaseFunctionType.EASE_NONE)
	{
		SimpleTween tween = new SimpleTween(obj, position, timeSeconds, finishCallback, stepCallback, easing);
		tweeners.Add (tween);
		return tween;
	}

    public static void Update() {
        // A tween that finishes during this loop removes itself from the list, so the loop runs
        // over a copy; ForEach on the list itself would throw.
        new List<SimpleTween>(tweeners).ForEach(tween => {
            tween.UpdateTween();
        });
    }

	internal static void Remove (SimpleTween tween)
	{
		tweeners.Remove (tween);
	}

	public enum EaseFunctionType{
		EASE_IN,
		EASE_OUT,
		EASE_NONE
	}
	
	
	/// <summary>
	/// Ease is never assigned, and the easing argument is not stored.
	/// </summary>
	EaseFunction Ease;
	private delegate float EaseFunction(float t, float b, float c, float d);

  	public void UpdateTween(){
		if (firstIteration) {
			firstIteration = false;
			// Distances are taken on the first update, not in the constructor. If the start is
			// already the target, distXY is 0: there is no step, and the arrival check ends it.
			distX = obj.transform.position.x - position.x;
			distY = obj.transform.position.y - position.y;
			distXY = Vector2.Distance(new Vector2(obj.transform.position.x, obj.transform.position.y), position);
		}
		
		if(isMoving && distXY > 0) 
		{
			timeTweening -= Time.deltaTime;
			
			// The step is the unit direction times speed times frame time. The sign of distX and
			// distY makes the object move toward the target.
			float newX = obj.transform.position.x - (distX / distXY) * moveSpeed * Time.deltaTime;
			float newY = obj.transform.position.y - (distY / distXY) * moveSpeed * Time.deltaTime;
			obj.transform.position = new Vector3(newX, newY, obj.transform.position.z);
			
			if (stepCallback != null)
				stepCallback ();	
		}

		// distX and distY keep the distances of the first update. When a coordinate passes the
		// target, their sign no longer matches which side the object is on. That overshoot ends
		// the move. The object is not snapped back onto the target.
		if (( (distX > 0 && obj.transform.position.x < position.x) || 
			     (distX < 0 && obj.transform.position.x > position.x) ) ||
			( (distY > 0 && obj.transform.position.y < position.y) || 
				 (distY < 0 && obj.transform.position.y > position.y) 	 ) ||
			distXY < 0.01f) {
			
			isMoving = false;
		}
		
		// The tween also ends when its time budget runs out, even if the object has not arrived.
		if (isMoving == false || timeTweening <= 0) {
			// Removal happens before the callback, so the callback can start a new tween on the
			// same object.
			Remove(this);
			if (this.finishCallback != null)
				this.finishCallback();
		}				
		
	}
	
	/// <summary>
	/// These are Penner-style curves: t is elapsed time, b the start value, c the change and d the
	/// duration.
	/// </summary>
	float NoEasing(float t, float b , float c, float d) {
		return  c * t / d + b;
	}
	
	float EaseOut(float t, float b , float c, float d) {
		t /= d;
		t--;
		return c * (t * t * t + 1) + b;
	}

	float EaseIn(float t, float b , float c, float d) {
		t /= d;
		return c * t * t * t + b;
	}
	
}
