/*
 * Scales a background to fill the orthographic camera's width and scrolls the main camera along it
 * by a scroll position.
 */
using UnityEngine;

public class MapEpisodesBG : MonoBehaviour {
	public Transform mainTransform;
	
	float  _mapPosition;
	private Transform camera;
	public Vector3 realPosition;
	
	public float  sizey  = 65.0f;
	
	void  Awake (){
		camera = Camera.main.transform;
		mainTransform = transform;
	}
	
	public void Resize (){
		mainTransform.localScale = new Vector3(1, 1, 1);
		
		float xSize = 10.24f;
		
		
		float screenHeight = Camera.main.orthographicSize * 2;
		// With orthographicSize 5 on a 1024x768 screen, the height is 10 and the width is about
		// 13.33, so the scale is about 1.30 against the 10.24-unit art width.
		float screenWidth = (screenHeight / Screen.height) * Screen.width;
		
		mainTransform.localScale = new Vector3((screenWidth / xSize), (screenWidth / xSize), 1);
		
		
	}
	
	public void SetPosition (float position){
		_mapPosition = position;
		
		realPosition = mainTransform.position;
		
		GameEvents.ScrollMap(position);
		
		// With sizey 65 and a y scale of 1.30, position 0 gives y = -8.5 and position 1 gives y =
		// -8.5 - (84.6 - 17) ≈ -76.1.
		realPosition.y = ( -8.5f -  ( sizey *  mainTransform.localScale.y  - 17.0f) * position);
		
		camera.localPosition = -realPosition + new Vector3(0.0f, 0.0f, -20.0f);
	}
	
	/// <summary>
	/// Reapplies the stored position, for example after Resize changes the scale.
	/// </summary>
	public void UpdatePosition (){
		SetPosition(_mapPosition);
	}
}
