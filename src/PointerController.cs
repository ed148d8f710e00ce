/*
 * Draws the aiming line as a row of sprite dots, held in a lazily created singleton. The dots are
 * kept in four dictionaries that share keys 1..N. SetNewPoints stores new coordinates, creates any
 * missing sprites from the prefab and marks extra ones hidden. PointsDisplay is a coroutine that,
 * each frame while showing is allowed, syncs dot visibility, positions and the shared material
 * color, then slides the dots toward their next coordinate. SetPointerPrefab must run before
 * SetNewPoints or allowShow is used, because it supplies the prefab, the shared material and the
 * particle system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointerController : MonoBehaviour
{
	private PointerController() {}
	public bool AllowShow;
	public bool displayStarted;
	private Color currentColor;
	
	/// <summary>
	/// Setting this also switches particle emission on or off, so ps must already be assigned by
	/// SetPointerPrefab; HidePoints writes the backing field directly and leaves emission as it
	/// was.
	/// </summary>
	public bool allowShow { 
		get { 
			return AllowShow; 
		} 
		set { 
			AllowShow = value; 
			ps.enableEmission = value;
		} 
	}
	
	//point singleton
	private static PointerController instance ;
	/// <summary>
	/// For each dot key, true means the dot should be made active on the next UpdatePointsShow
	/// pass.
	/// </summary>
	private Dictionary<int, bool > pointsStatus = new Dictionary<int, bool >();
	private Dictionary<int, Transform > points = new Dictionary<int, Transform>();
	private Dictionary<int, GameObject > pointsGO = new Dictionary<int, GameObject >();
	private Dictionary<int, Vector3 > coordinates = new Dictionary<int, Vector3>();
	private GameObject pointerPrefab;
	private int maxPointIndex;
	
    public static PointerController Instance
    {
        get
        {
            // The first access builds the container under the scene object named "GameBoard",
            // which must exist, matches its rotation and subscribes to level loads.
            if (instance == null) {
				// Create
				GameObject go = new GameObject();
				instance = go.AddComponent<PointerController>();
				go.name = "PointersContainer";
				
				GameObject gameBoard = GameObject.Find("GameBoard");
				go.transform.parent = gameBoard.transform;
				go.transform.rotation = gameBoard.transform.rotation;
				go.transform.position = Vector3.zero;
				
				FieldEvents.LoadLevel += instance.LoadLevel;
			}
			
            return instance;
        }
    }
	private void LoadLevel() {
	}

	void OnDestroy() {
		// Removes the handler that Instance added when it created this component.
		FieldEvents.LoadLevel -= LoadLevel;
	}
	
	private Transform mainTransform;
	public void SetPointerPrefab(GameObject prefab, ParticleSystem particle) {
		// The cached transform becomes the parent of every dot, and all dots share
		// pointerMaterial, so one color change recolors the whole line.
		mainTransform = transform;
		pointerPrefab = prefab;
		ps = particle;
		
		pointerMaterial = prefab.GetComponent <SpriteRenderer>().material;
	}
	
	/// <summary>
	/// Callers check displayStarted so only one copy of this loop runs; it ends on the first frame
	/// where LevelManager reports allowPlay false.
	/// </summary>
	public IEnumerator PointsDisplay() {
		displayStarted = true;
		do {
			yield return null;
			
			if (allowShow) {
				//if there were any changes - update view
				UpdatePointsShow();
				AnimationPointer();
			}
		}
		while (LevelManager.Instance.allowPlay);
		displayStarted = false;
	}
	
	private int currentFrame=1;
	private Vector3 currentVector = new Vector3(0,0,0);
	private int lastIndex;
	/// <summary>
	/// Each dot i moves a thirtieth of the gap to coordinate i+1 per frame, for example from
	/// (0,0,0) toward (3,0,0) in steps of 0.1, reaching (1,0,0) at frame 10, and currentFrame then
	/// wraps back to 1.
	/// </summary>
	private void AnimationPointer() {
		if (coordinates.Count<2) return;
		
		for(int i=1;i<coordinates.Count; i++) {
			Vector3 delta = (coordinates[i+1] - coordinates[i])/30;
			points[i].position =coordinates[i] +  delta *currentFrame;
		}
		if (currentFrame > 30) 
			currentFrame=1;
		else
			currentFrame++;
		// Once dot 1 lands exactly on the second coordinate, every dot snaps back to its own base
		// coordinate.
		if (points[1].position == coordinates[2]) {
			for(int i=1;i<coordinates.Count; i++) {
				points[i].position = coordinates[i];
			}
		}
	}
	
	private float currentPointStartSize =0.2f;
	private float startPointSizeDelta = -0.02f;
	private void UpdatePointsShow() {
		bool Changed = false;
		
		// The dot color follows the color of the bubble currently loaded in the shot manager.
		if (LevelManager.Instance.shotManager.CurrentBubbleColor != currentColor) {
			Changed =true;
			currentColor =LevelManager.Instance.shotManager.CurrentBubbleColor;
		}
		
		if (Changed) {
			pointerMaterial.color =currentColor;
		}
		
		// The rest of the sync is skipped when the first coordinate has not changed since the last
		// pass and dot 1 is already visible.
		if (coordinates.ContainsKey(1) && currentVector == coordinates[1] && pointsGO.ContainsKey(1) && pointsGO[1].activeInHierarchy) {
			return;
		}
		
		float maxSize = 0.2f;
		
		//типо увеличиваю размер первой точки для случаев если её не видно
		if (currentPointStartSize >= maxSize*1.4f || currentPointStartSize <= maxSize/1.4f) {
			startPointSizeDelta = - startPointSizeDelta;
		}
		currentPointStartSize +=startPointSizeDelta;
		
		float _pointRealDelta = currentPointStartSize;
		float tempC = startPointSizeDelta;
		int findedMax = 0;
		for(int i=1; i <= points.Count; i++) {
			if (_pointRealDelta >= maxSize*1.4f || _pointRealDelta <= maxSize/1.4f) {
				tempC =-tempC;
			}
			_pointRealDelta +=tempC;
			
			// A dot marked visible is activated, and an active dot without a coordinate is hidden;
			// otherwise it is placed at z -9.
			if (pointsStatus[i] && !pointsGO[i].activeInHierarchy) {
				pointsGO[i].SetActive(true);
			}
			
			if (pointsGO[i].activeInHierarchy && !coordinates.ContainsKey(i)) {
				pointsGO[i].SetActive(false);
				continue;
			}
			
			if (pointsGO[i].activeInHierarchy && coordinates.ContainsKey(i)) {
				points[i].position = new Vector3(coordinates[i].x, coordinates[i].y, -9f);
				
				findedMax = i;
			}
			//убираем последнюю точку - мешается часто
			if (lastIndex == i) {
				pointsGO[i].SetActive(false);
			}
		}// for
		
		// Saves the first coordinate for the early-return check above, and saves the highest
		// placed key.
		currentVector = coordinates.ContainsKey(1)?coordinates[1] : Vector3.zero;
		maxPointIndex = findedMax;
		
	}
	
	/// <summary>
	/// newPoints must use contiguous keys 1..Count; nothing happens while showing is disallowed.
	/// </summary>
	public void SetNewPoints(Dictionary<int, Vector3 > newPoints) {
		if (!allowShow) return;
		for (int i=1; i<=newPoints.Count; i++) {
			lastIndex = i;
			if (!coordinates.ContainsKey(i)) {
				coordinates[i] = new Vector3(0, 0, 0);
			}
			if (coordinates[i] != newPoints[i]) {
				coordinates[i] = newPoints[i];
				//create points object
				if (!points.ContainsKey(i)) {
					pointsGO[i] = Instantiate(pointerPrefab, coordinates[i], mainTransform.rotation) as GameObject;
					points[i] = pointsGO[i].transform;
					points[i].name = "Point " + i;
					points[i].parent = mainTransform;
					points[i].GetComponent <SpriteRenderer>().material = pointerMaterial;
					points[i].localScale = new Vector3(0.35f, 0.35f, 0.35f);
					pointsStatus[i] = true;
				}
				//if point is hide - display it
				if (!pointsGO[i].activeInHierarchy) {
					pointsStatus[i] = true;
				}
				
				//update position
				points[i].position =new Vector3(coordinates[i].x, coordinates[i].y, -9f);
			}
		}
		
		// Coordinates beyond the new count are dropped and their dots hidden but kept for reuse.
		// For example, with 8 stored and 5 new, keys 6..8 are removed.
		if (newPoints.Count < coordinates.Count) {
			int maxCount = coordinates.Count;
			int index = newPoints.Count + 1;
			for(int i=index; i <= maxCount; i++) {
				coordinates.Remove(i);
				
				pointsGO[i].SetActive(false);
				pointsStatus[i] = false;
			}
		}
	}
	
	/// <summary>
	/// Removes every coordinate and hides every dot without destroying them; the parameter sets the
	/// backing field only.
	/// </summary>
	public void HidePoints(bool allowShow) {
		//только очищаем координаты точек - точки им самим сбросятся
		AllowShow = allowShow;
		
		int maxCount = coordinates.Count;
		for(int i=1; i <= maxCount; i++) {
			coordinates.Remove(i);
			pointsGO[i].SetActive(false);
		}
	}
	
	public Material pointerMaterial;
	
	private ParticleSystem ps;
}
