/*
 * Shows a map marker's star progress as "current/needed", capped so 12 stars with NeedStar 10
 * reads "10/10". It also turns the marker on only while the scrolled camera position is near the
 * marker's height as a fraction of the map.
 */
using UnityEngine;

public class Balloon : MonoBehaviour {
	public int NeedStar;
	public TextMesh textMash;
	private float positionProcent; 
	private GameObject mainGO;


	// Use this for initialization
	void Awake () {
		GameEvents.StarsChange += changeStar;
		mainGO = gameObject;
		positionProcent = (transform.localPosition.y / GameConfig.MAP_SIZE);
		GameEvents.ScrollMap += UpdateState;
		
	}

	void OnDestroy () {
		GameEvents.StarsChange -= changeStar;
		GameEvents.ScrollMap -= UpdateState;
	}
	
	void changeStar (int currentStar) {
		textMash.text = currentStar > NeedStar ? NeedStar + "/" + NeedStar : currentStar + "/" + NeedStar;
	}
	
	void UpdateState(float cameraPosition)
	{
		// Example: positionProcent 0.5 is shown for camera positions strictly between 0.42 and
		// 0.58. Event handlers still run while the object is inactive, so this can switch it back
		// on.
		if(Mathf.Abs(cameraPosition - positionProcent) < 0.08f)
		{
			if(!mainGO.activeInHierarchy)mainGO.SetActive(true);
		}else
		{
			if(mainGO.activeInHierarchy) mainGO.SetActive(false);
		}
	}
	
}
