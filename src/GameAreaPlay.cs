/*
 * Holds the bubble field of one level. Two maps share slot indices: bubblesData has an entry for
 * every slot, with NONE for an empty one, and bubblesArray has a live controller for each occupied
 * slot. One container transform moves the whole field. Init fills the maps over several frames,
 * places the field and fires the load events, and LoadingEnd then resets the counters. In play,
 * SetBubbleAtIndex attaches a landed shot, RealiseFreeBubbles drops every bubble no longer linked
 * to the top line, and PositionCorrection slides the field to a place worked out from its height.
 * FirstLineCheck declares the win once enough top-line slots are empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameAreaPlay : MonoBehaviour
{
	public GameObject bubblesAreaContainer;
	public Transform bubblesAreaTransform;
	/// <summary>
	/// Local position the field is taken to be at: MoveToNewPosition lerps from it and stores its
	/// target here at the end, and Mover stores where it stopped.
	/// </summary>
	public Vector3 currentPosition;
	/// <summary>
	/// Raised before each correction move and lowered 0.1 s after MoveToNewPosition finishes.
	/// </summary>
	public bool inPositionCorrection = false;
	public bool eyeEffectInProgress = false;
	
	/// <summary>
	/// Occupied top-line count from an earlier FirstLineCheck; 0 means none recorded yet, so the
	/// next nonzero count is stored.
	/// </summary>
	private int lastFirstLineCnt = 0;
	private int countMatchSuc;
	private int countMatchLose;
	private int countBallDrop;
	private int countWinBall;
	
	#region Свойство CountMatchSuc: количество успешных матчей
		public int CountMatchSuc {
			get { return countMatchSuc; }
		}
	#endregion
	
	#region Свойство CountMatchLose: количество проваленных матчей
		public int CountMatchLose {
			get { return countMatchLose; }
		}
	#endregion
	
	#region Свойство CountBallDrop: количество упавших пузырей за уровень
		public int CountBallDrop {
			get { return countBallDrop; }
		}
	#endregion
	
	#region Свойство CountWinBall: количество запущенных пузырей для победы
		public int CountWinBall {
			get { return countWinBall; }
		}
	#endregion
	
	/// <summary>
	/// Slot index to data, including NONE entries for empty slots; the layout math in
	/// GetBubblesHeight and AddEmptyLine reads its keys.
	/// </summary>
	public Dictionary<int, BubbleInfo> bubblesData = new Dictionary<int, BubbleInfo>();
	/// <summary>
	/// Keeps the first data seen for each index, because SetBubbleAtIndex writes here only when the
	/// key is absent.
	/// </summary>
	public Dictionary<int, BubbleInfo> bubblesDataOriginal = new Dictionary<int, BubbleInfo>();
	public Dictionary<int, BubbleInfo> bubblesDataStep = new Dictionary<int, BubbleInfo>();
	/// <summary>
	/// Only occupied slots have a controller here, so its Count is the number of live bubbles.
	/// </summary>
	public Dictionary<int, BubbleController> bubblesArray = new Dictionary<int, BubbleController>();

	private static GameAreaPlay instance;
	public List<int> lockLine = new List<int>();
	public bool realiseFinished = true; // перемещение пузырей уже закончилось

	/// <summary>
	/// PositionCorrection never lets the field's target y drop below this, and CheckMainPosition
	/// compares the actual y with it exactly.
	/// </summary>
	private float minimalAreaY = 14; // высота игрового поля
	/// <summary>
	/// Constant added to the height-derived y in GetAreaPosition.
	/// </summary>
	private float freeSpaceHeight = 5;
	/// <summary>
	/// Base speed in MoveToNewPosition; the rate is divided by the distance, so a move lasts
	/// distance / (3.5 × speed) seconds.
	/// </summary>
	private float positionCorrectionSpeed = 3.5f;

	private GameAreaPlay() { }

	#region Свойство Instance: сущность для хранения информации о пузырях на игровом поле
		/// <summary>
		/// Builds the container on first access, under "GameBoard" at 0.95 scale when that object
		/// exists, and subscribes the match counters and ClearField. Once ClearField destroys the
		/// object, Unity's overloaded null check reports instance as null, so the next access
		/// builds a fresh container.
		/// </summary>
		public static GameAreaPlay Instance {
			get {
				if (instance == null) {
					GameObject globalObj = new GameObject();
					instance = globalObj.AddComponent<GameAreaPlay>();
					globalObj.name = "BubblesAreaContainer";
					GameObject board = GameObject.Find("GameBoard");
					if (board != null) {
						globalObj.transform.parent = board.transform;
						globalObj.transform.rotation = board.transform.rotation;
						globalObj.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
						globalObj.transform.localPosition = new Vector3(0, 0, 0);
					}
					instance.bubblesAreaContainer = globalObj;
					instance.bubblesAreaTransform = globalObj.transform;
					
					GameEvents.addListener(GameEvents.SUCCESSFUL_MATCH, instance.UpdateMatchSuc);
					GameEvents.addListener(GameEvents.FAIL_MATCH, instance.UpdateMatchLose);
					
					FieldEvents.FinishLevel += instance.ClearField;
				}
				return instance;
			}
		}
	#endregion

	/// <summary>
	/// Returns at once; the field is filled over later frames by the coroutine.
	/// </summary>
	public void Init(BubbleInfo[] data) {
		StartCoroutine(_init(data));
	}
	
	private void UpdateMatchSuc() {
		countMatchSuc++;
	}
	
	private void UpdateMatchLose() {
		countMatchLose++;
	}
	
	#region Метод ClearField: удаление объекта, после окончания игрового процесса
		public void ClearField() {
			// Unsubscribes everything the Instance getter subscribed, so a destroyed object
			// receives no more events.
			FieldEvents.FinishLevel -= ClearField;
			GameEvents.removeListener(GameEvents.SUCCESSFUL_MATCH, UpdateMatchSuc);
			GameEvents.removeListener(GameEvents.FAIL_MATCH, UpdateMatchLose);
			
			Destroy(gameObject);
		}
	#endregion
	
	private System.Collections.IEnumerator _init(BubbleInfo[] data) {
		// All maps are replaced, so each Init starts from an empty field.
		bubblesData = new Dictionary<int, BubbleInfo>();
		bubblesDataOriginal = new Dictionary<int, BubbleInfo>();
		bubblesDataStep = new Dictionary<int, BubbleInfo>();
		bubblesArray = new Dictionary<int, BubbleController>();
		lockLine = new List<int>();
		// Each bubble's key equals its position in data, so the keys run contiguously from 0. The
		// 5 ms wait after each one spreads the creation over several frames.
		for (int i = 0; i < data.Length; i++) {
			CreateBubble(i, data[i]);
			bubblesDataOriginal[i] = data[i];
			yield return new WaitForSeconds(0.005f);
		}
		// Placing the field needs all bubbles created first, because the position comes from the
		// highest occupied index. LoadLevel listeners then run against a complete field, a frame
		// later, once the bubbles' Start has put on their covers.
		ShowBubbles();
		yield return null;
		FieldEvents.LoadLevel.Invoke();
		// LoadingEnd runs last and zeroes the statistics, so anything counted while loading is
		// discarded.
		GameEvents.OnFieldInitialized.Invoke();
		LoadingEnd();

	}

	#region Метод CreateBubble: создает пузырь необходимого типа
		/// <summary>
		/// Always writes the data entry but creates a controller only for BASE or for a spec above
		/// BASE. Any other spec leaves the slot with data only. Dictionary.Add throws if the index
		/// already has a controller, so this expects fresh maps, as _init provides.
		/// </summary>
		public void CreateBubble(int index, BubbleInfo data) {
			bubblesData[index] = data;
			if (data.bubbleSpecial == BubbleSpec.BASE) {
				bubblesArray.Add(index, new BubbleStandart(index, data));
			}
			if (data.bubbleSpecial > BubbleSpec.BASE) {
				bubblesArray.Add(index, new BubbleSpecial(index, data));
			}
		}
	#endregion
	
	/// <summary>
	/// OnGameInitialized fires before the counters are reset and before FinishLoad. LevelManager
	/// turns FinishLoad into booster activation. The locks are updated 0.1 s later.
	/// </summary>
	public void LoadingEnd() {
		GameEvents.OnGameInitialized.Invoke();
		
		StatusBar.Instance.HideMap();
		Main.user.hasActiveSession = true;
		LocalStorage.Save(false);
		
		LevelPreloaderAnimation.Instance.Init(false);
		
		// обнуление счетчиков для набора статистики
		countMatchSuc = 0;
		countMatchLose = 0;
		countBallDrop = 0;
		countWinBall = 0;
		
		Globals.gameStarted = true;
		
		GameEvents.OnLevelStartAniamtionEnd.Invoke();
		FieldEvents.FinishLoad.Invoke();
		SimpleTimer.SetTimeout(UpdateLocks, 0.1f);
	}

	#region Метод GetCountBubbles: получение количества пузырей
		public int GetCountBubbles() {
			return bubblesArray.Count;
		}
	#endregion

	#region Метод GetMaxLine: получение номера максимальной линии
		/// <summary>
		/// Takes the highest controller index below 1000 and returns the negated "line" value that
		/// BubbleController.GetIndexPosition gives for it. Returns 0 when no controller qualifies.
		/// </summary>
		public int GetMaxLine() {
			int maxIndex = -1;
			foreach (KeyValuePair<int, BubbleController> item in bubblesArray) {
				if (item.Value.index > maxIndex && item.Value.index < 1000) {
					maxIndex = item.Value.index;
				}
			}
			
			if (maxIndex != -1) {
				return -BubbleController.GetIndexPosition(maxIndex)["line"];
			}
			return 0;
		}
	#endregion

	#region Метод GetCountLastLine: получение количества пузырей на первой линии
		/// <summary>
		/// Counts non-NONE entries with keys 1 through gameAreaWidth. Key 0 is never counted, and
		/// the loop stops at the first key above the width that it meets.
		/// </summary>
		public int GetCountLastLine() {
			int count = 0;
			foreach (KeyValuePair<int, BubbleInfo> item in bubblesData) {
				if (item.Value.bubbleSpecial != BubbleSpec.NONE && item.Key > 0 && item.Key <= GBB.gameAreaWidth) {
					count++;
				}
				if (item.Key > GBB.gameAreaWidth) {
					break;
				}
			}
			return count;
		}
	#endregion
	
	/// <summary>
	/// The container is positioned before the bubbles are shown, at zero offset inside it.
	/// </summary>
	public void ShowBubbles() {
		currentPosition = GetAreaPosition();
		bubblesAreaTransform.localPosition = currentPosition;

		if (bubblesArray.Count > 0) {
			foreach (KeyValuePair<int, BubbleController> item in bubblesArray) {
				item.Value.ShowBubble(new Vector3(0, 0, 0));
			}
		}
	}

	/// <summary>
	/// Finds the last LOCK bubble met while enumerating and extends its index to the end of that
	/// bubble's line. Every slot up to that point is locked or disabled as a link, and every slot
	/// after it is unlocked and activated. With no LOCK present, locksIndex stays -1 and the whole
	/// field is unlocked.
	/// </summary>
	public void UpdateLocks() {
		int locksIndex = -1;
		foreach (KeyValuePair<int, BubbleController> item in bubblesArray) {
			if (item.Value.bubbleData.bubbleSpecial == BubbleSpec.LOCK) {
				locksIndex = item.Value.index;
			}
		}
		
		if (locksIndex != -1) {
			var line = GetLineToIndex(locksIndex);
			locksIndex = line[line.Length - 1];
		}
		
		foreach (KeyValuePair<int, BubbleController> item in bubblesArray) {
			if (item.Key <= locksIndex) {
				item.Value.bubbleData.bubbleState = (item.Value.bubbleData.bubbleSpecial == BubbleSpec.LOCK) ? BubbleState.locks : BubbleState.link;
				
				if (item.Value.bubbleData.bubbleSpecial != BubbleSpec.LOCK) {
					item.Value.baseBubble.DisableBubble();
				}
			}
			else {
				item.Value.bubbleData.bubbleState = BubbleState.unlock;
				item.Value.baseBubble.ActivateBubble();
			}
		}
	}
	
	/// <summary>
	/// inlinePosition is 1-based, so first = index − inlinePosition + 1. For example, with width
	/// 11, index 15 at inlinePosition 4 on a small line gives slots 12 to 21 (10 slots).
	/// </summary>
	public int[] GetLineToIndex(int index) {
		var position = BubbleController.GetIndexPosition(index);
		List<int> line = new List<int>();
		
		int count = (position["isLineSmall"] == 1) ? GBB.gameAreaWidth-1 : GBB.gameAreaWidth;
		int first = index - position["inlinePosition"] + 1;
			for (int j = 0; j < count; ++j) {
				line.Add(first + j);
			}

			return line.ToArray();
	}

	#region Метод GetAreaPosition: позиция игрового поля, на игровом экране
		/// <summary>
		/// Height in lines × bubbleSize × bubbleHeight, plus half a bubble, plus freeSpaceHeight.
		/// For example, 4 lines with both sizes at 1 would give y = 5 + 4 + 0.5 = 9.5. x is fixed.
		/// </summary>
		public Vector3 GetAreaPosition() {
			float height = GetBubblesHeight();
			float heightPosition = height * GBB.bubbleSize * GBB.bubbleHeight + GBB.bubbleSize / 2f;

			return new Vector3(-9.5f, freeSpaceHeight + heightPosition, 0f);
		}
	#endregion

	#region Метод PositionCorrection: возвращение игрового поля на свое место
		public bool PositionCorrection() {
			// Trailing empty slots are removed first so the height counts only real bubbles.
			CleanEmptyLines();
			bool isCorrect = false;
			
			Vector3 newPosition = GetAreaPosition();
			// Returns true only when the height-derived y was below minimalAreaY and had to be
			// raised. LevelManager picks the intro animation when this returns false.
			if (newPosition.y < minimalAreaY) {
				newPosition.y = minimalAreaY;
				isCorrect = true;
			}

			// The move runs as a coroutine; the method returns before the field arrives.
			if (newPosition != currentPosition) {
				inPositionCorrection = true;
				StartCoroutine(MoveToNewPosition(newPosition, 1f));
			}
			
			return isCorrect;
		}
	#endregion

	#region Метод CheckMainPosition: проверка на достижение необходимой высоты
		public bool CheckMainPosition() {
			if (bubblesAreaTransform.localPosition.y != minimalAreaY) {
				return false;
			}
			return true;
		}
	#endregion

	#region Метод Scroll: сдвигает игровое поле
		public void Scroll(float moveY) {
			// Works in world position, unlike the other moves, which use localPosition. Mover
			// records the resulting local position when it stops.
			StartCoroutine(Mover(bubblesAreaTransform, bubblesAreaTransform.position + new Vector3(0f, moveY, 0f), 1f));
		}
	#endregion
	
	/// <summary>
	/// Moves at a fixed 10 units per second. The time argument is not used. The field's place it
	/// ends at becomes currentPosition, which PositionCorrection moves the field back from.
	/// </summary>
	private IEnumerator Mover(Transform trans, Vector3 pos, float time) {
		while (trans.position != pos) {
			trans.position = Vector3.MoveTowards(trans.position, pos, 10f * Time.deltaTime);
			yield return null;
		}
		currentPosition = trans.localPosition;
	}

	#region Метод MoveToNewPosition: сдвигает игровое поле
		private IEnumerator MoveToNewPosition(Vector3 endPosition, float speed) {
			// Moving the field down starts after a 0.1 s pause.
			if (currentPosition.y > endPosition.y) {
				yield return new WaitForSeconds(0.1f);
			}
		
			float i = 0;
			// For example, a distance of 7 at speed 1 gives a rate of 0.5, so the move takes 2 s.
			// A zero distance makes the rate infinite, and the loop ends after one frame because
			// Lerp clamps its parameter to 1.
			float rate = (positionCorrectionSpeed / Vector3.Distance(currentPosition, endPosition)) * speed;
			while (i < 1) {
				i += Time.deltaTime * rate;
				// Lerps from the fixed start stored in currentPosition, which changes only after
				// the loop, so the motion is linear.
				bubblesAreaTransform.localPosition = Vector3.Lerp(currentPosition, endPosition, i);
				yield return new WaitForEndOfFrame();
			}
		
			currentPosition = endPosition;
			// MoveField fires once the field is in place; inPositionCorrection stays raised for
			// another 0.1 s.
			FieldEvents.MoveField.Invoke();
		
			yield return new WaitForSeconds(0.1f);
			inPositionCorrection = false;
		}
	#endregion

	#region Метод SetBubblesColliders: установка коллайдеров пузырям на игровом поле
		public void SetBubblesColliders() {
			// Reads keys Count−1 down to 0 with the indexer, so it expects every key in that range
			// to exist, as the contiguous keys from _init and AddEmptyLine provide.
			for (int i = bubblesData.Count - 1; i >= 0; --i) {
				BubbleInfo value = bubblesData[i];
				if (value.bubbleSpecial != BubbleSpec.NONE && bubblesArray.ContainsKey(i)) {
					bubblesArray[i].AddCollider();
				}
			}
		}
	#endregion

	#region Метод SetBubbleAtIndex: устанавливает пузырь с контроллером
		public void SetBubbleAtIndex(int index, BubbleController bubbleController) {
			// A new index past the last key gets one appended line of NONE slots, so the landed
			// slot exists in bubblesData.
			if (!bubblesData.ContainsKey(index)) {
				AddEmptyLine();
			}
			bubblesData[index] = bubbleController.bubbleData;
			if (!bubblesDataOriginal.ContainsKey(index)) {
				bubblesDataOriginal[index] = bubbleController.bubbleData;
			}
			bubblesArray[index] = bubbleController;

			bubbleController.bubbleGO.parent = Instance.bubblesAreaContainer.transform;
			bubbleController.AddCollider();
			// The controller, the data map and the BubbleManager on the object all get the same
			// index so that later lookups agree.
			bubbleController.index = index;

			bubbleController.bubbleGO.name = "LaunchedBubble" + index;
			// The placed-bubble layer marks them for the collision rules set in LevelManager.Awake.
			bubbleController.bubbleGO.gameObject.layer = GBB.IgnoreLayerBubble;
			BubbleManager bubbleManager = bubbleController.bubbleGO.GetComponent<BubbleManager>();
			bubbleManager.bubbleIndex = index;
			bubbleManager.bubbleController = bubbleController;
			bubbleController.bubbleGO.localRotation = Quaternion.Euler(0, 0, 0);
			
		}
	#endregion

	#region Метод RealiseFreeBubbles: проверяет какие пузыри должны упасть и запускаем их падение
		/// <summary>
		/// First finds the line pair (2·width−1 slots) whose first occupied bubble is below world y
		/// 23. The long line starting just after that pair's start seeds a queue, and a
		/// breadth-first walk over neighbours removes every linked bubble from the candidates. The
		/// candidates left over are the bubbles that fall.
		/// </summary>
		public void RealiseFreeBubbles() {
			//Выбираем пузыри, которые не привязаны к потолку (т.е. которые свободны)
			ArrayList freeId = new ArrayList();
			Queue links = new Queue();
			int cornerIndex = -1; //Начало первой видимой линии
			int index = 0;
			int lineNumber = 0;
			
			//Находим первую видимую пару линий с пузырями
			do {
				index = lineNumber * (GBB.gameAreaWidth + GBB.gameAreaWidth - 1);
				for (int g = index; g < index + 2 * GBB.gameAreaWidth - 1; ++g) {
					if (bubblesData.ContainsKey(g) && bubblesData[g].bubbleSpecial != BubbleSpec.NONE) {
						index = g;
						break;
					}
				}
				// When no slot in the pair is occupied, index stays at the pair start, and the
				// search moves on to the next pair.
				if (bubblesArray.ContainsKey(index)) {
					if (bubblesArray[index].bubbleGO.position.y < 23f) {
						cornerIndex = lineNumber * (GBB.gameAreaWidth + GBB.gameAreaWidth - 1);
						break;
					}
				}
				lineNumber++;
			} while (cornerIndex == -1 && lineNumber * (GBB.gameAreaWidth * 2 - 1) < bubblesData.Count);
			
			//Собираем пузыри верхней линии и все остальные
			foreach (KeyValuePair<int, BubbleInfo> item in bubblesData) {
				if (item.Value.bubbleSpecial != BubbleSpec.NONE) {
					// For example, with width 11 and cornerIndex 0, keys 1 to 11 seed the walk,
					// keys 12 and up are candidates, and keys at or below cornerIndex are neither.
					if (item.Key > cornerIndex && item.Key <= cornerIndex + GBB.gameAreaWidth) {
						links.Enqueue(item.Key);
					}
					else if (item.Key > cornerIndex + GBB.gameAreaWidth) {
						freeId.Add(item.Key);
					}
				}
			}
			
			// пробегаем по всем привязанным пузырям, собирая вокруг себя соседей,
			// и удаляем их из списка свободных
			int currentIndex = 0;
			Dictionary<int, BubbleInfo> tmpNeighbors = null;
			if (links.Count > 0) {
				do {
					currentIndex = (int)links.Dequeue();
					if (freeId.Contains(currentIndex)) {
						freeId.Remove(currentIndex);
					}
					
					tmpNeighbors = BubbleController.GetNeighbors(currentIndex);
					if (tmpNeighbors.Count > 0) {
						foreach (KeyValuePair<int, BubbleInfo> item in tmpNeighbors) {
							// A neighbour is queued only while it is still a candidate and not
							// already queued, so each bubble is visited at most once.
							if (!links.Contains(item.Key) && freeId.Contains(item.Key)) {
								links.Enqueue(item.Key);
							}
						}
					}
				} while (links.Count > 0);
			}

			// запускаем анимацию падения
			if (freeId.Count > 0) {
				GameEvents.RealiseBubble.Invoke();
				StartCoroutine(Realise(freeId));
			}
			else {
				// With nothing to drop, the field is corrected and realiseFinished is set at once
				// instead of at the end of Realise.
				Instance.PositionCorrection();
				realiseFinished = true;
			}
		}
	#endregion

	#region ShowFullBoard: двигает игровое поле, чтобы была видна вся доска
		public void ShowFullBoard() {
			StartCoroutine(showFullBoard());
		}
	#endregion

	public void StartBoard(Action callback = null){
		StartCoroutine(startBoard(callback));
	}

	/// <summary>
	/// Blocks play, snaps the field quickly (speed 100) to 4 units below minimalAreaY, holds for 1
	/// s, then slides at speed 2 to its height-derived place. After that it runs the callback,
	/// waits 1 s if one was given, and reopens play and re-centres the aim ray.
	/// </summary>
	private IEnumerator startBoard(Action callback = null){
		
		PointerController.Instance.HidePoints(false);
		
		LevelManager.Instance.allowPlay = false;
		CleanEmptyLines();
		
		Vector3 newPosition = GetAreaPosition();
		newPosition.y = minimalAreaY - 4;
		inPositionCorrection = true;
		yield return StartCoroutine(MoveToNewPosition(newPosition, 100));
		yield return new WaitForSeconds(1);

		newPosition = GetAreaPosition();

		yield return StartCoroutine(MoveToNewPosition(newPosition, 2));

		if(callback != null){
			callback();
			yield return new WaitForSeconds(1);
		}
		LevelManager.Instance.allowPlay = true;
		PointerController.Instance.allowShow = true;
		LevelManager.Instance.shotController.SetCenterRay();

	}

	#region showFullBoard: двигает игровое поле, чтобы была видна вся доска
		/// <summary>
		/// Same pattern as startBoard, but it rises to minimalAreaY, holds for 1.8 s, has no
		/// callback and does not re-centre the aim ray.
		/// </summary>
		private IEnumerator showFullBoard() {
			PointerController.Instance.HidePoints(false);
			LevelManager.Instance.allowPlay = false;
			CleanEmptyLines();
			
			Vector3 newPosition = GetAreaPosition();
			newPosition.y = minimalAreaY;
			inPositionCorrection = true;
			yield return StartCoroutine(MoveToNewPosition(newPosition, 0.8f));
			yield return new WaitForSeconds(1.8f);

			newPosition = GetAreaPosition();

			yield return StartCoroutine(MoveToNewPosition(newPosition, 1.2f));
			
			LevelManager.Instance.allowPlay = true;
			PointerController.Instance.allowShow = true;
		}
	#endregion
	#region ShowEffect: выводит отладочное сообщение
		public IEnumerator ShowEffect(Vector3 position, string name, float time) {
			WDebug.LogError("ShowEffect");
			yield return null;
		}
	#endregion

	#region Метод Realise: получает пузыри, которые должны быть запущены в падение
		/// <summary>
		/// Waits one frame, adds the count to countBallDrop, and frees the bubbles in reverse of
		/// their collected order. Random.Range(1, 4) returns 1 to 3, so after each bubble there is
		/// a one-in-three chance of waiting a frame, which staggers the drop.
		/// </summary>
		public IEnumerator Realise(ArrayList bubblesIds) {
			yield return null;
		
			countBallDrop += bubblesIds.Count;
			SoundCollection.PlaySound(SoundEffects.BALL_DROP);
			// Reverses the caller's list in place.
			bubblesIds.Reverse();
			foreach (int ind in bubblesIds) {
				BubbleController.FreeBubble(ind);
				if (UnityEngine.Random.Range(1, 4) == 2) {
					yield return new WaitForEndOfFrame();
				}
			}
		
			Instance.PositionCorrection();
			yield return new WaitForEndOfFrame();
			realiseFinished = true;
			// Play reopens only after the correction has started and one more frame has passed.
			LevelManager.Instance.allowPlay = true; 
		}
	#endregion
	
	#region Метод GetFreeIndex: возвращаем индекс свободного пузыря
		/// <summary>
		/// Returns the smallest key from 1 upward with no controller; for example, with keys 1, 2
		/// and 4 it returns 3. It never returns 0.
		/// </summary>
		public int GetFreeIndex() {
			int id = 1;
			while (bubblesArray.ContainsKey(id)) {
				++id;
			}
			return id;
		}
	#endregion
	
	public void DeleteThreeBubble() {
		int delete = 0;
		while (delete < 3) {
			// The integer Range excludes its maximum, so the picks come from 1 to width−1. A
			// removed slot becomes NONE and cannot count again.
			int index = UnityEngine.Random.Range(1, GBB.gameAreaWidth);
			if (bubblesData[index].bubbleSpecial != BubbleSpec.NONE) {
				delete++;
				bubblesArray[index].DestroyBubble(true);
				BubbleInfo data = new BubbleInfo();
				data.bubbleSpecial = BubbleSpec.NONE;
				bubblesData[index] = data;
			}
		}
		FirstLineCheck();
	}
	
	/// <summary>
	/// Runs the same win test as FirstLineCheck, with no side effects.
	/// </summary>
	public bool LastMove() {
		
		int cnt = 0;
		for (int i = 1; i <= GBB.gameAreaWidth; i++) {
			if (bubblesData.ContainsKey(i) && bubblesData[i].bubbleSpecial != BubbleSpec.NONE) {
				cnt++;
			}
		}
		
		if (cnt <= GBB.gameAreaWidth - GameConfig.COUNT_BUBBLE_FINAL) {
			return true;
		}
		
		return false;
	}
	
	#region Метод FirstLineCheck: проверка на окончание игры
		/// <summary>
		/// Counts the occupied slots 1 to width and reports width − count as cleared. The win comes
		/// once at most width − COUNT_BUBBLE_FINAL slots remain occupied, for instance 8 of 11 if
		/// that constant were 3.
		/// </summary>
		public void FirstLineCheck() {
			int cnt = 0;
			for (int i = 1; i <= GBB.gameAreaWidth; i++) {
				if (bubblesData.ContainsKey(i) && bubblesData[i].bubbleSpecial != BubbleSpec.NONE) {
					cnt++;
				}
			}
		
			if (lastFirstLineCnt == 0) {
				lastFirstLineCnt = cnt;
			}

			FieldEvents.UpdateFinishLine.Invoke((GBB.gameAreaWidth - cnt));
		
			if (cnt <= GBB.gameAreaWidth - GameConfig.COUNT_BUBBLE_FINAL) {
				// The shot count is saved as countWinBall before play is closed.
				countWinBall = LevelManager.Instance.shotManager.CurrentCountBubbles;
				LevelManager.Instance.SetEndFlag("win");
				LevelManager.Instance.complete = true;
				LevelManager.Instance.allowPlay = false;
				ArrayList firstLine = new ArrayList();
				
				// Every key of bubblesData is copied, not just the top line, so the whole field is
				// freed from a fixed list of keys.
				Dictionary<int, BubbleInfo> clone = new Dictionary<int, BubbleInfo>();
				foreach (KeyValuePair<int, BubbleInfo> item in Instance.bubblesData) {
					clone.Add(item.Key, item.Value);
				}

				foreach (KeyValuePair<int, BubbleInfo> item in clone) {
					firstLine.Add(item.Key);
				}

				StartCoroutine(FreeFirstLine(firstLine));
			}
			else if (lastFirstLineCnt != cnt) {
				lastFirstLineCnt = cnt;
			}
		}
	#endregion
	
	#region Метод FreeFirstLine: запускаем пузыри с первой линии
		/// <summary>
		/// After 0.8 s it plays the sound, shakes the top board, frees every listed index and
		/// starts the wait that leads to free shots. It then lifts the board 1.5 world units over
		/// one second.
		/// </summary>
		private IEnumerator FreeFirstLine(ArrayList toFree) {
			yield return new WaitForSeconds(0.8f);
			
			SoundCollection.PlaySound(SoundEffects.CLEAR_TOP);
			
			StartCoroutine(ShakeBalka());

			for (int i = 0; i < toFree.Count; i++) {
				BubbleController.FreeBubble((int)toFree[i]);
			}

			StartCoroutine(CheckNoBubblesInGame(false));

			float timeStep = 0f;
			Transform balka = LevelManager.Instance.TopBoard.transform;
			Vector3 startPos = balka.position;
			Vector3 endPos = balka.position + new Vector3(0f, 1.5f, 0f);

			do {
				timeStep += Time.deltaTime;
				balka.position = Vector3.Lerp(startPos,endPos,timeStep);
				yield return new WaitForEndOfFrame();
			} while (timeStep < 1.0f);
		}
	#endregion

	#region Метод ShakeBalka: создаем эффект тряски игрового поля
		/// <summary>
		/// Each shake is one sine period: timer = elapsed × 55 passes 2π after about 0.114 s. Three
		/// shakes halve the amplitude each time (0.3, 0.15, 0.075), and y swings at one fifth of
		/// the frequency and 0.7 of the amplitude. The board returns to its starting local position
		/// at the end.
		/// </summary>
		private IEnumerator ShakeBalka(){
			float startingShakeDistance = .3f,
			decreasePercentage  = 0.5f, //This is the percentage that the shake distance will decrease each shake.
			shakeSpeed = 55.0f;//How fast we should shake, bigger numbers means faster shakes.
			
			int shakeCounter = 3; //How many times we should shake before the function is done executing.
			var hitTime = Time.time ;
			var originalPosition = LevelManager.Instance.TopBoard.transform.localPosition;
			var shakeDistance = startingShakeDistance;
			//Cache so we don't call it every loop.
			var balka = LevelManager.Instance.TopBoard.transform;

			LevelManager.Instance.ShakeAnim();

			while (shakeCounter > 0) {
				var timer = (Time.time - hitTime) * shakeSpeed;
				var position = balka.localPosition;
				position.x = originalPosition.x + Mathf.Sin(timer) * shakeDistance; //we use sin to create a backwards and forwards motion.
				position.y = originalPosition.y + Mathf.Sin(timer*0.2f) * shakeDistance*0.7f;
				balka.localPosition = position;

				if (timer > Mathf.PI * 2) {
					hitTime = Time.time; //reset the hit time to the current time now we just shook once.
					shakeDistance *= decreasePercentage; //decrease the shake distance, so the next time we shake might be smaller.
					shakeCounter--; //We just shook once so decrease this by 1.
				}
				yield return 0;
			}


			balka.localPosition = originalPosition;
		}
	#endregion

	public IEnumerator ShowCounter(string score) {
		WDebug.LogError("ShowCounter");
		yield return null;
	}
	
	public IEnumerator ShowBombInfo(string infotext, Vector3 position) {
		WDebug.LogError("ShowBombInfo");
		yield return null;
	}

	#region CheckNoBubblesInGame: ждем, пока все пузыри не упадут
		/// <summary>
		/// Polls once per second while controllers remain and gives up when waitTime passes 5.
		/// Starting at 0, it waits at most five times. Starting at -20 when end is set, it waits at
		/// most 25 times.
		/// </summary>
		public IEnumerator CheckNoBubblesInGame(bool end) {
			LevelManager.Instance.allowPlay = false;

			float waitTime = 0;
			if (end) {
				waitTime = -20;
			}
				
			while (isAnyBubblesInGame()) {
				waitTime += 1;
				if(waitTime > 5) {
					break;
				}
				yield return new WaitForSeconds(1f);
			}

			if (end) {
				// Below the first star threshold the level ends as a loss with no stars; otherwise
				// it ends as a win.
				if (Level.Instance.Score < Level.Instance.current.scoresStars[0]) {
					StartCoroutine(BubblesEventsController.Instance.DoEndLevelEffect("loose_NoStars"));
				}
				else {
					StartCoroutine(BubblesEventsController.Instance.DoEndLevelEffect("win"));
				}
			}
			else {
				// When end is false, free shots start instead of the level-end effect.
				GameEvents.StartFreeShot.Invoke();
				StartCoroutine(LevelManager.Instance.shotManager.FreeShots());
			}

		}
	#endregion

	#region isAnyBubblesInGame: проверка, что в игре есть пузыри
		public bool isAnyBubblesInGame() {
			return bubblesArray.Count > 0;
		}
	#endregion

	#region Метод AddEmptyLine: добавляет пустую линию
		private void AddEmptyLine() {
			// Lines alternate between width and width−1 slots, so an even integer height means the
			// next line is a long one.
			int count = (int)GetBubblesHeight() % 2 == 0 ? GBB.gameAreaWidth : GBB.gameAreaWidth - 1;
		
			BubbleInfo data = new BubbleInfo ();
			data.bubbleSpecial = BubbleSpec.NONE;
		
			// Keys run contiguously from 0 (the level's reserved empty slot), so the new keys start
			// at Count.
			int last = bubblesData.Count;
			for (int i = last; i < last + count; ++i) {
				// Existing entries are left as they are; only missing keys get the NONE data.
				if (!bubblesData.ContainsKey(i)) {
					bubblesData[i] = data;
				}
			}
		}
	#endregion

	#region Метод CleanEmptyLines: убирает пустые линии внизу уровня
		/// <summary>
		/// The list of keys restarts at every occupied entry, so it ends holding the NONE keys
		/// after the last occupied one. For example, with keys 0 to 30 and the last bubble at 22,
		/// keys 23 to 30 are removed. With no bubbles, every NONE key above 0 is removed.
		/// </summary>
		private void CleanEmptyLines() {
			int maxKey = 0;
			ArrayList toRemove = new ArrayList();
			foreach (KeyValuePair<int, BubbleInfo> item in bubblesData) {
				if (item.Value.bubbleSpecial == BubbleSpec.NONE) {
					toRemove.Add(item.Key);
				}
				else {
					maxKey = item.Key;
					toRemove = new ArrayList();
				}
			}

			if (toRemove.Count > 0) {
				foreach (int item in toRemove) {
					if (item > maxKey) {
						bubblesData.Remove(item);
					}
				}
			}
		}
	#endregion

	#region Метод HasEmptyNeighbor: проверяет, что у пузыря есть пустые соседи
		private bool HasEmptyNeighbor(int index) {
			BubbleInfo tmpData;
			// For example, with width 11, index 20 checks 9, 10, 19, 21, 30 and 31. A missing key
			// counts as empty, just as NONE does.
			int[] offsets = new int[] {-GBB.gameAreaWidth, -GBB.gameAreaWidth + 1, -1, 1, GBB.gameAreaWidth - 1, GBB.gameAreaWidth};
			for (int i = 0; i < 6; ++i) {
				if (!bubblesData.ContainsKey(index + offsets[i])) {
					return true;
				}
			
				tmpData = bubblesData[index + offsets[i]];
				if (tmpData.bubbleSpecial == BubbleSpec.NONE) {
					return true;
				}
			}
			return false;
		}
	#endregion

	#region Метод GetBubblesHeight: возвращает высоту игрового поля
		/// <summary>
		/// A pair of lines spans 2·width−1 slots after key 0. For example, with width 11, the
		/// highest occupied key 25 gives one full pair (2 lines) plus remainder 4, which is on the
		/// long line, so the height is 3. Key 21 gives 2, and an empty field gives 0.
		/// </summary>
		private float GetBubblesHeight() {
			int index = 0;
			foreach (KeyValuePair<int, BubbleInfo> item in bubblesData) {
				if (item.Value.bubbleSpecial != BubbleSpec.NONE && item.Key > index) {
					index = item.Key;
				}
			}
		
			int count = index / (GBB.gameAreaWidth * 2 - 1);
			int mod = index % (GBB.gameAreaWidth * 2 - 1);
			int bonus = 0;
		
			if (mod != 0) {
				if (mod <= GBB.gameAreaWidth) {
					bonus += 1;
				}
				else {
					bonus += 2;
				}
			}
		
			return count * 2 + bonus;
		}
	#endregion
}
