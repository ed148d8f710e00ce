/*
 * Handles aiming and firing in the bubble shooter. When the level is loaded and nothing blocks
 * input, Update turns mouse movement into a ray against the floor. From that ray it rotates the
 * cannon and traces a bouncing path with 2D circle casts, then hands the resulting dots to
 * PointerController. Releasing the button over the floor calls FireBubble, which builds the
 * bubble's route with GetBubbleRoad, hides the pointer and starts MoveFireBubble. MoveFireBubble
 * moves the bubble segment by segment, reports the contact and aims again. startPosition,
 * goodMousePosition, hitsPoints, lastHitPoint and newPointIndex are written by the ray code and
 * read at firing time, while inFire and _bubbleMoving block input during a flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShotController : MonoBehaviour
{
    /// <summary>
    /// Minimum mouse movement in screen pixels between frames before the aim is recalculated.
    /// </summary>
    public float mouseAccuracy;
    /// <summary>
    /// Radius of the circle casts and the distance each bounce point is pushed off the surface it
    /// hit.
    /// </summary>
    public float hitLoyalty;
    public float pointerDensity; //расчётная дистанция между отдельными точками луча
    public float pointerLowerCoord; //нижняя допустимая координата куда может целиться 
    public bool pointerAllStepsShow = false; //отображать точки по всей длине луча - иначе только до первого касания
    
    public float bubbleSpeed;
	
	public Transform gameBoard;
	public Transform weaponMain;
	
	public GameObject pointPrefab;
	
	public LayerMask layerMask;
	public LayerMask pointerMask;
	public ParticleSystem particleSystem;
	
	Vector3 mousePosition;
	Rect screenRect;
	
	//Пушка
	private ShotManager pushkaManager ;
	
	Vector3 startPosition = new Vector3();
	RaycastHit2D[] hitsPoints;
	RaycastHit2D lastHitPoint;
	int newPointIndex;
	private Vector3 _mouseRayPosition;

	Vector3 goodMousePosition = new Vector3(0,0,0);
    
    private Vector3? _capturedMousePosition;
    private bool _dragging;
	private bool _bubbleMoving;

	// Use this for initialization
	void Start ()
	{
        // The aiming region starts 30% of the screen height up from the bottom, so clicks in the
        // lowest strip never re-aim or fire.
        screenRect = new Rect(0, Screen.height*0.3f, Screen.width, Screen.height);
		GameEvents.OnScreenSizeChanged += OnResolutionChanged;
		gameBoard = GameObject.Find("GameBoard").transform;
		
		PointerController.Instance.SetPointerPrefab(pointPrefab, particleSystem);
		
		pushkaManager = LevelManager.Instance.shotManager;
		
		// Update does nothing until this handler sets levelInited.
		FieldEvents.LoadLevel += OnLevelLoaded;
    }
	
	private void OnLevelLoaded () {
		levelInited =true;
		LevelPreloaderAnimation.Instance.Init(false);
		pushkaManager.ActivateAllBubbles = false;
		pointerAllStepsShow = false;
	}
	
	private Dictionary<int, Vector3 > directionPoints = new Dictionary<int, Vector3>();
	
	private bool touchFloor ;
	
	public bool levelInited =false;
	// Update is called once per frame
	void Update ()
	{
		if (!levelInited) return;
		
		// Input is ignored while a bubble is flying, the level is complete, GUI is active or any
		// dialog is open.
		if (_bubbleMoving || LevelManager.Instance.complete || GBB.UseGUI || DialogManager.showList.Count > 0) {
			return;
		}

        var mousePreviewPrevPosition = mousePosition;
        mousePosition = Input.mousePosition;

        var mouseRayPosition = _capturedMousePosition ?? mousePosition;
		
        //пересчитывать положение ствола пушки
        if (LevelManager.Instance.allowPlay && screenRect.Contains(mousePosition)
            && Mathf.Abs(Vector3.Distance(mousePreviewPrevPosition, mousePosition)) > mouseAccuracy
			&& !inFire) {

            mouseRayPosition = mousePosition;
            ShowRay(mouseRayPosition);
        }


        if (Input.GetMouseButtonDown(0))
        {
        }
        else if (Input.GetMouseButtonUp(0) && touchFloor)
        {
            if (!_dragging && _capturedMousePosition == null)
            {
            }
			
            if (LevelManager.Instance.allowPlay && screenRect.Contains(mousePosition) && !inFire &&
					!GameAreaPlay.Instance.inPositionCorrection && GameAreaPlay.Instance.realiseFinished
					&& PointerController.Instance.allowShow && mousePosition.y > 100) {
				
                FireBubble();
            }

            // The capture and drag state is cleared on every release, whether or not a shot
            // happened.
            _capturedMousePosition = null;
            _dragging = false;
        }
        else
        {
			
        }
		
	}
	
	public void SetCenterRay() {
		// Aims as if the mouse were at the screen centre.
		ShowRay(new Vector3(Screen.width/2, Screen.height/2, 0));
	}

    private Vector3 RayCalculation(Vector3 pos)
    {
		// The path starts at the cannon's current place, moved one unit against the board's
		// forward axis.
		startPosition = pushkaManager.GetCurrentPlaceCoordinates() - gameBoard.forward * 1;
		
        Ray ray = Camera.main.ScreenPointToRay(pos);
		
        RaycastHit hit;
		int layerMask = (1 << 25); //FLOOR TOUCH LAYER
        // Only layer 25 is tested, and the hit object must be named "Floor"; any other case clears
        // touchFloor and returns the last accepted aim point.
        if (Physics.Raycast(ray, out hit, 100, layerMask) && hit.transform.name == "Floor")
        {
			touchFloor =true;

			return hit.point;
        }
		touchFloor =false;
		
		return goodMousePosition;
    }

    public void ShowRay()
    {
		// Redraws the path using the last accepted aim, without reading the mouse.
		GetBouncePoints(startPosition, goodMousePosition , hitLoyalty);
    }
	
    private void ShowRay(Vector3 position_)
    {
		Vector3 pointerPosition = RayCalculation(position_) -  gameBoard.forward * 0.65f;
		
		Vector3 direction = (pointerPosition - startPosition).normalized;

        // Aims whose normalized direction has y below pointerLowerCoord are rejected: the previous
        // path is redrawn and the rotation and saved aim stay unchanged.
        if (direction.y < pointerLowerCoord) {
			GetBouncePoints(startPosition, goodMousePosition, hitLoyalty);
			return;
		}
			
		//поворачиваем пушечку
		float rota = Mathf.Atan((pointerPosition.y - startPosition.y) / (pointerPosition.x - startPosition.x));
		
		if (rota > 0) rota -= 1.5f; else rota += 1.5f;
		
		weaponMain.eulerAngles = new Vector3(0, 0, rota* 60);
		
		_mouseRayPosition = position_;
		goodMousePosition = pointerPosition;
		
       	GetBouncePoints(startPosition, pointerPosition, hitLoyalty);
    }

    /// <summary>
    /// The cast is repeated up to 9 times, mirroring x after each hit so the path bounces off side
    /// walls, and stops on a "Bubble" tag or an object named BorderTop.
    /// </summary>
    private void GetBouncePoints(Vector3 startPosition, Vector3 endPosition, float loyalty)
    {
		if (LevelManager.Instance.complete) {
			return;
		}
		
        hitsPoints = new RaycastHit2D[10];
        RaycastHit2D hit;
		bool moveVectorUp;
        int i = 0;
		int findedPointer =0;
		Vector3 direction = endPosition - startPosition;
		
		Vector3 hitVector = new Vector3(0,0,0);
		
		float distance =0f;
		
		directionPoints = new Dictionary<int, Vector3>();

        do
        {
            hit = Physics2D.CircleCast(startPosition, loyalty, direction, 90, pointerMask.value);
            hitsPoints[i] = hit;
            moveVectorUp = true;
			
			// Dots are laid only along the first segment, unless pointerAllStepsShow asks for the
			// whole route.
			if (pointerAllStepsShow || i < 1) {
				hitVector = (hit.point + hit.normal * loyalty);
				distance = Vector3.Distance(startPosition, hitVector);
				// For example, a distance of 5 and a density of 0.5 give 10 steps of 0.5. On the
				// first segment the start is shifted one step ahead, so 9 dots fall at 1.0, 1.5
				// and so on up to 5.0.
				int pointCount = (int)(distance / pointerDensity);
				
				Vector3 delta = (hitVector - startPosition) / pointCount;
				pointCount++;
				Vector3 tempMathVector = startPosition;
				if (findedPointer == 0) {
					tempMathVector += delta;
				}
				for (int j =1; j < pointCount-1;j++) {
					tempMathVector += delta;
					findedPointer++;
					directionPoints[findedPointer] = tempMathVector;
				}
			}
			
            
            //set next point from any surface and new angle
		    i++;
			// Breaking here, before startPosition is updated, leaves hitsPoints ending with the
			// blocking hit.
			if (hit.transform.tag == "Bubble" || hit.transform.name == "BorderTop") {
				break;
			}
			
            startPosition = hitVector;
			direction.x = -direction.x;
			
        }
        while (moveVectorUp && i < 9);
		
		if (directionPoints.Count>0) {
			// The display coroutine is started on this component only if it is not already running
			// and showing is allowed.
			PointerController.Instance.SetNewPoints(directionPoints);
		 	if (!PointerController.Instance.displayStarted && PointerController.Instance.allowShow) {
				StartCoroutine(PointerController.Instance.PointsDisplay());
			}
		}
    }
	
	
	
    /// <summary>
    /// Uses the same bounce loop as GetBouncePoints, but with layerMask, a fixed spacing of
    /// pointerMax (0.33) and no extra step. It stops only on a "Bubble"-tagged object on layer 15
    /// and returns the dots as an array instead of drawing them.
    /// </summary>
    private Vector3[] GetBouncePointsCore(Vector3 startPosition, Vector3 endPosition, float loyalty)
    {
		if (LevelManager.Instance.complete) {
			return new Vector3[0];
		}
        hitsPoints = new RaycastHit2D[10];
        RaycastHit2D hit;
		bool moveVectorUp;
        int i = 0;
		int findedPointer =0;
		Vector3 direction = endPosition - startPosition;
		
		Vector3 hitVector = new Vector3(0,0,0);
		
		float distance =0f;
		
		directionPoints = new Dictionary<int, Vector3>();

        do
        {
            hit = Physics2D.CircleCast(startPosition, loyalty, direction, 90, (int)layerMask);
            hitsPoints[i] = hit;
            moveVectorUp = true;
			
			if (pointerAllStepsShow || i < 1) {
				hitVector = (hit.point + hit.normal * loyalty);
				distance = Vector3.Distance(startPosition, hitVector);
				int pointCount = (int)(distance / pointerMax);
				
				Vector3 delta = (hitVector - startPosition) / pointCount;
				
				Vector3 tempMathVector = startPosition;
				if (findedPointer == 0) {
					tempMathVector += delta;
				}
				for (int j =1; j < pointCount-1;j++) {
					tempMathVector += delta;
					findedPointer++;
					directionPoints[findedPointer] = tempMathVector;
				}
			}
			
            
            //set next point from any surface and new angle
		    i++;
			if (hit.transform.tag == "Bubble" && hit.transform.gameObject.layer == 15) { //AvaibleToShot
				break;
			}
			
            startPosition = hitVector;
			direction.x = -direction.x;
			
        }
        while (moveVectorUp && i < 9);
		
		Vector3[] result = new Vector3[directionPoints.Count];
		
		int p = 0;
		foreach(Vector3 crd in directionPoints.Values) {
			result[p] = crd;
			p++;
		}
		
        return result;
    }
	
	//helper variabless;
	private float pointerMax =0.33f;
	
	private void FireBubble() {
		pushkaManager.Shot();

		SoundCollection.PlaySound(SoundEffects.CHANGE_BALL);
        GameObject bubble = pushkaManager.CurrentBubble;
		if (bubble != null) {
			BubbleManager bubbleManager = bubble.GetComponent<BubbleManager>();
			if (bubbleManager != null) {
				if (bubbleManager.bubbleController.bubbleData.bubbleSpecial > BubbleSpec.BASE) {
					if (bubbleManager.bubbleController.bubbleData.bubbleSpecial == BubbleSpec.FIREBALL || bubbleManager.bubbleController.bubbleData.bubbleSpecial == BubbleSpec.RAINBOW ||
							bubbleManager.bubbleController.bubbleData.bubbleSpecial == BubbleSpec.AQUABALL || bubbleManager.bubbleController.bubbleData.bubbleSpecial == BubbleSpec.LIGHTBALL) {
						SoundCollection.PlaySound(SoundEffects.SPECIAL_ACTIV);
					}
				}
			}
			bubble.layer = 0;
		}

        Vector3[] road;
		// Any exception while building the route is logged and treated as an empty route, so no
		// shot starts.
		try {
			road = GetBubbleRoad();
		}
		catch (Exception e) {
			Debug.LogError(e);
			road = new Vector3[0];
		}

        // A route needs the start plus at least one target before the bubble is launched and the
        // shot counted.
        if (road.Length > 1) {
			PointerController.Instance.HidePoints(false);

			inFire = true;
			Globals.CountShots++;

			if ((Level.Instance.current != null) && (Level.Instance.current.id == 1)) { //первые шоты
				EventAnalysis.flurryController.Events("Shots", "number", Globals.CountShots.ToString(), "first", Globals.unic_start.ToString(), "ident", MeltaviaTrackingController.GetId());
			}
			
 			StartCoroutine(MoveFireBubble(road));
		}
	}
	
	public bool inFire=false;
	
	/// <summary>
	/// The segments are run one after another from the start point. After landing, the contact is
	/// checked using the newPointIndex and lastHitPoint that GetBubbleRoad stored, and the cannon
	/// is cleared before inFire drops and the aim is redrawn.
	/// </summary>
	private IEnumerator MoveFireBubble(Vector3[] road) {
		_bubbleMoving = true;
        Vector3 sPosition = road[0];
        GameObject bubble = pushkaManager.CurrentBubble;
		if (bubble == null) yield break;
		bubble.transform.parent =null;
		bubble.transform.rotation = Quaternion.Euler(0, 0, 0);
		

         BubblesEventsController.Instance.SetCurrentBall(bubble);
		
		for (int i =1; i<road.Length; i++) {
			yield return StartCoroutine(MoveBubbleFromTo(bubble, sPosition, road[i]));
			sPosition = road[i];
		}
		
        GVars.AddToLevelStats("launchedBubbles", 1);
		
		BubblesEventsController.Instance.CheckContact(bubble, newPointIndex, lastHitPoint);
		
		if (!GameAreaPlay.Instance.LastMove()) {
            BubblesEventsController.Instance.CheckTurnEvents();
		}
		
		StartCoroutine(RealizeFreeBubblePause());

        PointerController.Instance.allowShow = true;
        GameAreaPlay.Instance.FirstLineCheck();
		
		pushkaManager.CleanCurrentBubble();
		
		inFire = false;
		
		ShowRay(_mouseRayPosition);
		_bubbleMoving = false;
    }
	
    private IEnumerator RealizeFreeBubblePause() {
        // realiseFinished stays false for at least 0.1 seconds, and Update refuses to fire until
        // it is set again.
        GameAreaPlay.Instance.realiseFinished = false;
        yield return new WaitForSeconds(0.1f);
        GameAreaPlay.Instance.RealiseFreeBubbles();
    }
	
	
    private IEnumerator MoveBubbleFromTo(GameObject bubble, Vector3 startPosition, Vector3 endPosition) {
		float i = 0.0f;
        // The rate is scaled by segment length so the bubble keeps a constant speed. For example,
        // a speed of 10 over a distance of 2 gives a rate of 5, so the segment takes 0.2 seconds;
        // the final assignment snaps to the exact end point.
        float rate = bubbleSpeed / Vector3.Distance(startPosition, endPosition);

		if (bubble == null) {
			yield break;
		}
		
		Transform temp = bubble.transform;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
			
			if (temp != null) {
            	temp.position = Vector3.Lerp(startPosition, endPosition, i);
			}
            yield return new WaitForEndOfFrame();
        }
		
		if (temp != null) {
			temp.position = endPosition;
		}
	}
	
	private Vector3[] GetBubbleRoad() {
		// Full-length tracing is forced while the route is built and restored on both return
		// paths.
		bool oldStatus = pointerAllStepsShow; pointerAllStepsShow =true;
		
		BubbleManager bManager = LevelManager.Instance.shotManager.CurrentBubble.GetComponent <BubbleManager>();
		
		if (bManager.bubbleController.bubbleData.bubbleSpecial != BubbleSpec.LIGHTBALL) {
			this.GetBouncePoints(startPosition, goodMousePosition, hitLoyalty);
		}
		else {
			// A LIGHTBALL has its Rigidbody2D made non-kinematic and follows the dot list from
			// GetBouncePointsCore.
			bManager.GetComponent <Rigidbody2D>().isKinematic = false; 
			Vector3[] _points = this.GetBouncePointsCore(startPosition, goodMousePosition, hitLoyalty);
			
			pointerAllStepsShow=oldStatus;
			return _points;
		}
		
		pointerAllStepsShow=oldStatus;
		
		int i =0;
		// Counts the leading casts that hit something, which gives the number of bounces recorded.
		if (hitsPoints.Length > 0) {
			while (hitsPoints[i].transform != null) {
				i++;
			} 
		}
		
		// Slot 0 holds the start, the middle slots hold the wall hits shifted 0.5 toward x = 0,
		// and the last slot holds the landing cell. For example, with 3 hits the route is start,
		// hit0, hit1, landing.
		Vector3[] _setPoints = new Vector3[i+1];
		_setPoints[0] = startPosition;
		Vector3 tempMath;
		for (int g =0; g < i-1; g++) {
			if (g < hitsPoints.Length) {
				tempMath = hitsPoints[g].point;
				if (tempMath.x > 0) {
					tempMath -= new Vector3(0.5f, 0, 0);
				}
				else {
					tempMath += new Vector3(0.5f, 0, 0);
				}
				
				_setPoints[g+1] =tempMath;
			}
		}
		
		
		if (i-1 < hitsPoints.Length) {
			lastHitPoint = hitsPoints[i-1];
		}
		
		GameObject hittedGO = lastHitPoint.transform.gameObject;
		BubbleManager bMng = hittedGO.GetComponent <BubbleManager>();
		// When the last hit has no BubbleManager, the bubble snaps to the nearest free cell in the
		// first line.
		if (bMng == null) {
			//если не сработало - обычный расчёт 
			_setPoints[i] = GetLastPointCoordinatesNearBalka(lastHitPoint);
			return _setPoints;
		}
		
		BubbleController hittedBubbleController = bMng.bubbleController;
		Dictionary<int, Vector3> coords = hittedBubbleController.GetAllowedFreeNearCoordinates();
		
		int globalPointerIndex = hittedBubbleController.index;
		float dist =0;
		float bestDist=99999f;
		int pointer =0;
		
		// Distances are measured in the bubble container's local space, where the free neighbour
		// coordinates are expressed.
		Vector3 localPoint = GameAreaPlay.Instance.bubblesAreaContainer.transform.InverseTransformPoint(lastHitPoint.point);

		foreach (var crds in coords) {
			dist = Vector3.Distance(localPoint, crds.Value);
			if (dist < bestDist) {
				bestDist = dist;
				pointer = crds.Key;
			}
		}
		
		// The target index is the hit bubble's index plus the key of the nearest free neighbour.
		newPointIndex = globalPointerIndex + pointer;
		if (coords.ContainsKey(pointer)) {
			_setPoints[i] =GameAreaPlay.Instance.bubblesAreaContainer.transform.TransformPoint(coords[pointer]);
		}
		
		return _setPoints;
	}
	
	/// <summary>
	/// Picks the free first-line cell closest to the hit point, records its key as newPointIndex
	/// and returns its world position.
	/// </summary>
	private Vector3 GetLastPointCoordinatesNearBalka(RaycastHit2D hit) {
		
		Dictionary<int, Vector3> first_line_matrix = BubbleController.GetAllowedFreeFirstlineCoordinates();
	
		float diff = 0;
		float currentDiff= 99999f;
		int nearestKey =0;
		
		Vector3 localPoint = GameAreaPlay.Instance.bubblesAreaContainer.transform.InverseTransformPoint(hit.point);

		foreach(var kvp in first_line_matrix) {
			diff =Vector3.Distance(localPoint, kvp.Value);
			if (diff < currentDiff) {
				currentDiff = diff;
				nearestKey = kvp.Key;
			}
		}
		
		newPointIndex = nearestKey;

		return GameAreaPlay.Instance.bubblesAreaContainer.transform.TransformPoint(first_line_matrix[nearestKey]);
	}

	private void OnResolutionChanged()
	{
		// After a resize the aiming region covers the whole screen, including the lower strip that
		// Start excluded.
		screenRect = new Rect(0, 0, Screen.width, Screen.height);
	}
}
