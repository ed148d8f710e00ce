/*
 * Sends pointer messages for touches: each frame it raycasts every touch into the scene from this
 * object's camera and messages the object hit when a touch starts and ends.
 */
using UnityEngine;

public class OnTouch : MonoBehaviour
{
	
	/// <summary>
	/// One field is shared by all touches, so a touch that begins elsewhere replaces it.
	/// </summary>
	private GameObject lastHitObject;
	
	// Use this for initialization
	void Start()
	{
		
		
	}
	
	// Update is called once per frame
	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Ray ray = camera.ScreenPointToRay(Input.GetTouch(i).position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				var hitObject = hit.transform.gameObject;
				
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					lastHitObject = hitObject;
					hitObject.SendMessage("OnPointerDown");
				}
				
				if (Input.GetTouch(i).phase == TouchPhase.Ended)
				{
					if (lastHitObject == hitObject)
					{
						hitObject.SendMessage("OnPointerUpAsButton");
					}
					hitObject.SendMessage("OnPointerUp");
					lastHitObject = null;
				}
			}
		}
	}
	
}
