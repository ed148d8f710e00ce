/*
 * Keeps the play state (allowPlay, complete, the end flag) and the scene objects around the bubble
 * field. Awake sets the layer collision rules and subscribes to FieldEvents. On LoadLevel it
 * attaches the top board to the bubble container, resets state, and either plays an intro or
 * starts play at once, depending on PositionCorrection's result. FinishLoad activates the chosen
 * boosters, and FinishLevel stops play, detaches the board and moves the platform far off to the
 * side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelManager: MonoBehaviour {
		public bool allowPlay = false;
		public bool complete = false;
		public int score = 0;
		public ShotManager shotManager;
		public ShotController shotController;
		public GameObject TopBoard;
		private Animator animFinish;

		private static LevelManager _levelManager = null;
		
		public string endFlag;
		
		/// <summary>
		/// Uses the LevelManager found in the scene when there is one, and otherwise adds one to a
		/// new GameObject.
		/// </summary>
		public static LevelManager Instance {
			get {
				if (_levelManager == null) {
					LevelManager levelManager = UnityEngine.Object.FindObjectOfType<LevelManager>();
					if (levelManager != null) {
						_levelManager = levelManager;
					}
					else {
						GameObject go = new GameObject();
						_levelManager = go.AddComponent<LevelManager>();
						go.name = "LevelManager";					
					}
				}
				return _levelManager;
			}
		}
		
		private Transform mainTransform;
		
		public PhysicsMaterial2D materialBounce;
	
		public Transform Barriers;
		public Vector3 barriersPosition;
		
		public Transform Spider;
		public Vector3 spiderPosition;
	
		public GameObject particleLine;

		#region Awake: установка игровых слоев

			private void Awake() {
				// Placed bubbles on GBB.IgnoreLayerBubble never collide with one another.
				Physics2D.IgnoreLayerCollision(GBB.IgnoreLayerBubble, GBB.IgnoreLayerBubble, true);
				Physics2D.IgnoreLayerCollision(14, 14, true);
				Physics2D.IgnoreLayerCollision(14, 26, true);
				Physics2D.IgnoreLayerCollision(10, 10, true);
				Physics2D.IgnoreLayerCollision(10, 15, true);
				Physics2D.IgnoreLayerCollision(10, GBB.IgnoreLayerBubble, true);
				Physics2D.IgnoreLayerCollision(0, 10, true);
				Physics2D.IgnoreLayerCollision(14, 29, true);
				Physics2D.IgnoreLayerCollision(15, GBB.IgnoreLayerBubble, true);
				Physics2D.IgnoreLayerCollision(14, GBB.IgnoreLayerBubble, true);
				Physics2D.IgnoreLayerCollision(14, 0, true);
				Physics2D.IgnoreLayerCollision(14, 15, true);
				Physics2D.IgnoreLayerCollision(14, 10, true);

				endFlag = string.Empty;
				// An instance already stored is kept; a later Awake does not replace it.
				if (_levelManager == null) {
					_levelManager = this;
				}
				
				mainTransform = transform;
				animFinish = TopBoard.transform.FindChild("AnimationWin").GetComponent<Animator>();
				
				// GetLocationObjects is added before OnLevelLoaded, so the top board is already a
				// child of the bubble container when OnLevelLoaded sets its local position.
				FieldEvents.LoadLevel += GetLocationObjects;
				FieldEvents.LoadLevel += OnLevelLoaded;
				FieldEvents.FinishLoad += UseBoost;
				
				FieldEvents.LoadLevel += ShowPlatform;
				FieldEvents.FinishLevel += FinishLevel;
				FieldEvents.FinishLevel += HidePlatform;
				
				BubblesEventsController eventsController = BubblesEventsController.Instance;
			}
		#endregion

		#region ShowPlatform: сдвиг игрового поля в видимую область
		private void ShowPlatform() {
			mainTransform.position = new Vector3(0f, -6.8f, 0f);
		}
		#endregion
		
		#region HidePlatform: сдвиг игрового поля в невидимую, заэкранную область
			private void HidePlatform() {
				mainTransform.position = new Vector3(1000f, -6.8f, 0f);
			}
		#endregion
		
		#region SetEndFlag: устанавливает флаг, определяющий вариант окончания игрового процесса
			public void SetEndFlag(string flag) {
				endFlag = flag;
				WDebug.LogError(flag);
			}
		#endregion

		#region GetLocationObjects: Добавляем на игровое поле дополнительные объекты
			/// <summary>
			/// Reparents the top board into the bubble container so it moves with the field, puts
			/// it on layer 26 with a 22×1 box collider, and attaches the "ignore" object at its
			/// origin.
			/// </summary>
			private void GetLocationObjects() {

				// Создание белой панели над игровым полем
				GameObject wallLeft = GameObject.Find ("WallLeftRoot");
				GameObject wallRight = GameObject.Find ("WallRightRoot");

				GameObject gameBoardObj = GameObject.Find ("GameBoard");
				TopBoard.transform.parent = GameAreaPlay.Instance.bubblesAreaContainer.transform;
				TopBoard.transform.rotation = GameAreaPlay.Instance.bubblesAreaContainer.transform.rotation;
				TopBoard.layer = 26;
				BoxCollider2D collBoard = TopBoard.AddComponent<BoxCollider2D>();
				collBoard.size = new Vector2 (22, 1);
				
				Transform ignore = GameObject.Find("ignore").transform;
				ignore.parent = TopBoard.transform;
				ignore.localPosition = Vector3.zero;

				GBB.bouncyMaterial = materialBounce;
			}
		#endregion
		
		#region Методы OnLevelLoaded: актуилизует данные, после загрузки уровня
			private void OnLevelLoaded() {
				TopBoard.transform.localPosition = new Vector3(10f, 0.4f, 0f);
				GBB.Streak = 0;
				complete = false;
				endFlag = string.Empty;
				Camera.main.transform.position = new Vector3(0f, 0f, -20f);
				
				GameAreaPlay.Instance.SetBubblesColliders();
				BonusesObjectsController.Instance.Init();
		
				shotManager.SwapBubble(true);
				
				// A false result means the field was not raised to the minimum height. In that
				// case the spider starts 15 units up and the barriers 8 units down, and
				// StartBoard's callback brings them back.
				if (!GameAreaPlay.Instance.PositionCorrection()) {
					// появление линии
					Spider.localPosition = spiderPosition + new Vector3(0f, 15f, 0f);
					Barriers.localPosition = barriersPosition + new Vector3(0f, -8f, 0f);
					particleLine.SetActive(true);
					GameAreaPlay.Instance.StartBoard(AnimationInGame);
				} else {
					Instance.allowPlay = true;
					PointerController.Instance.allowShow = true;
					Spider.localPosition = spiderPosition;
					Barriers.localPosition = barriersPosition;
					// On the next frame, once OnGameInitialized has built the HUD's booster buttons
					// that a tutorial step lights up and enables.
					SimpleTimer.SetTimeout(Tutorial.Instance.InitInfo, 0f);
					particleLine.SetActive(false);
					shotController.SetCenterRay();
				}
				
			}
		#endregion

		#region AnimationInGame: преключатель
		void AnimationInGame()	{
			StartCoroutine(animationInGame());
		}
		#endregion

		#region AnimationInGame: перемещает объекты на следующий уровень
		/// <summary>
		/// Both objects move at 15 units per second until the spider arrives. The barriers have
		/// only 8 units to cover, so they arrive first. Both are snapped into place before the
		/// tutorial info starts.
		/// </summary>
		IEnumerator animationInGame()	{

			particleLine.SetActive(false);

			//spider
			while (Spider.localPosition != spiderPosition){
				Spider.localPosition = Vector3.MoveTowards(Spider.localPosition, spiderPosition, Time.deltaTime * 15);
				Barriers.localPosition = Vector3.MoveTowards(Barriers.localPosition, barriersPosition, Time.deltaTime * 15);
				yield return null;
			}

			Spider.localPosition = spiderPosition;
			Barriers.localPosition = barriersPosition;

			Tutorial.Instance.InitInfo();

		}
		#endregion
		
		#region ShakeAnim: анимация вибрации экрана
			public void ShakeAnim()
			{
				animFinish.Play("AnimWin");
			}
		#endregion

		#region UseBoost: включает бустеры
			/// <summary>
			/// Runs on FinishLoad, after LoadingEnd has reset the statistics.
			/// </summary>
			private void UseBoost() {
				foreach (Booster booster in LevelStart.Instance.selectedBoosters) {
					booster.activate();
				}
			}
		#endregion
		
		#region FinishLevel: авершает действи на уровне
			/// <summary>
			/// Unity defers Destroy to the end of the frame, so detaching the board during the same
			/// FinishLevel dispatch keeps it alive when GameAreaPlay.ClearField destroys the
			/// container, whichever handler runs first.
			/// </summary>
			private void FinishLevel() {
				Instance.allowPlay = false;
				PointerController.Instance.allowShow = false;
				TopBoard.transform.parent = null;
			}
		#endregion
}
