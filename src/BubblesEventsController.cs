/*
 * Resolves what happens when a shot bubble lands on the grid, and runs the per-turn behaviour of
 * special bubbles. CheckContact is the entry point for a shot. It places the bubble in
 * GameAreaPlay and reads its neighbours once into the shared neighborBubbles map. It then applies
 * the ball's own effect (aqua, fire, light, death), checks for a death or mystic bubble that was
 * struck, and matches colours. Groups that are cleared go through KillBubblesEvent for scoring and
 * removal, and their neighbours go through TouchBubblesEvent. CheckTurnEvents runs the turn
 * effects: counters tick down, bombs go off, infect and turbid bubbles spread, and colour-switch
 * bubbles change behind a material fade. The Get…EffectResult helpers walk
 * BubbleController.GetNeighbors and return arrays under the keys "group" and "neighbors".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObmeDexLibrary;

public class BubblesEventsController : MonoBehaviour
{
	/// <summary>
	/// Singleton behind Instance; it stays null until the first access creates it.
	/// </summary>
	static BubblesEventsController instance;
	/// <summary>
	/// Neighbour map of the cell the current shot landed in. CheckContact fills it only when it is
	/// empty and resets it before returning, so each shot normally computes its own map.
	/// </summary>
	Dictionary<int, BubbleInfo> neighborBubbles = new Dictionary<int, BubbleInfo>();
	/// <summary>
	/// Special kind of the most recent ball passed to SetCurrentBall or CheckContact, exposed
	/// read-only through CurrentBall.
	/// </summary>
	private BubbleSpec currentBall;
	public BubbleSpec CurrentBall
	{
		get
		{
			return currentBall;
		}
	}
	#region initialize
	/// <summary>
	/// Private, so the component is only obtained through AddComponent in Instance, not constructed
	/// with new by other classes.
	/// </summary>
	private BubblesEventsController ()
	{
	}
	public static BubblesEventsController Instance {
		get {
			// The first access anywhere spawns a new empty GameObject that carries this component;
			// later accesses reuse it.
			if (instance == null)
			{
				instance = new GameObject().AddComponent<BubblesEventsController>();
				instance.name = "BubblesEventsSingleton";
			}
			return instance;
		}
	}
	#endregion //initialize
	#region bubbles events controll
	
	public void SetCurrentBall(GameObject bubble)
	{
		// The bubble must carry a BubbleManager whose controller data holds the special kind.
		currentBall = bubble.GetComponent<BubbleManager>().bubbleController.bubbleData.bubbleSpecial;
	}
	
	/// <summary>
	/// Handles a landed shot in a fixed order: own special effect, death hit, mystic hit, bonus
	/// loss, colour groups, then touch events and a ripple animation. index is the cell the bubble
	/// now occupies; hitPoint is the raycast hit used to tell which bubble was struck.
	/// </summary>
	public void CheckContact(GameObject bubble, int index, RaycastHit2D hitPoint)
	{
		// Every RemoveBonus call below is guarded by this flag and sets it, so a shot loses the
		// bonus at most once. A successful special effect also sets it, which blocks a later loss
		// in the same shot.
		bool usedBonus = false;
		// Cells to touch after the kills. Special effects store theirs under key 1; colour groups
		// store theirs under their colour key.
		Dictionary<int, int[]> touchedNeighbors = new Dictionary<int, int[]>();
		// A null bubble returns before any grid or bonus state is touched.
		if (bubble == null) {
			return;
		}
		BubbleManager manager = bubble.GetComponent<BubbleManager>();
		BubbleController controller = manager.bubbleController;
		currentBall = controller.bubbleData.bubbleSpecial;
		
		// The bubble is registered at its index before the neighbours are read and before any
		// group search runs.
		GameAreaPlay.Instance.SetBubbleAtIndex(index,controller);

		if (neighborBubbles.Count == 0)  {
			neighborBubbles = BubbleController.GetNeighbors(index);
		}
		
		// An aqua ball with neighbours kills the apocalypse group and touches the cells around it.
		// With no neighbours it loses the bonus and destroys itself.
		if (controller.bubbleData.bubbleSpecial == BubbleSpec.AQUABALL)
		{
			if (neighborBubbles.Count > 0) {
				// The group always contains the landing index, so it is non-empty whenever this
				// branch runs.
				Dictionary<string, int[]> apocalypseResult = GetApocalypseEffectResult(index, neighborBubbles);
				if (apocalypseResult["group"].Length > 0) {
					BonusesObjectsController.Instance.AddBonus(apocalypseResult["group"].Length);
					KillBubblesEvent(apocalypseResult["group"]);
					ShowGreeting(apocalypseResult["group"].Length);
					usedBonus = true;
				}
				if(apocalypseResult["neighbors"].Length > 0) {
					touchedNeighbors[1] = apocalypseResult["neighbors"];	
				}
			} else {
				if (!usedBonus) {
					BonusesObjectsController.Instance.RemoveBonus();
					usedBonus = true;
				}
				GameAreaPlay.Instance.bubblesArray[index].DestroyBubble();
			}
		}

		// A fire ball follows the same pattern with the line-shaped group from
		// GetFireEffectResult.
		if (controller.bubbleData.bubbleSpecial == BubbleSpec.FIREBALL) 
		{
			if (neighborBubbles.Count > 0 ) {
				Dictionary<string, int[]> fireResult = GetFireEffectResult(index, neighborBubbles);
				if (fireResult["group"].Length > 0) {
					BonusesObjectsController.Instance.AddBonus(fireResult["group"].Length);
					KillBubblesEvent(fireResult["group"]);
					ShowGreeting(fireResult["group"].Length);
					usedBonus = true;
				}
				if (fireResult["neighbors"].Length > 0) {
					touchedNeighbors[1] = fireResult["neighbors"];
				}
			} else {
				if (!usedBonus) {
					BonusesObjectsController.Instance.RemoveBonus();
					usedBonus = true;
				}
				GameAreaPlay.Instance.bubblesArray[index].DestroyBubble();
			}
		}

		// A light ball only calls Blow on its own base bubble here; colour handling further down
		// still applies to it.
		if (controller.bubbleData.bubbleSpecial == BubbleSpec.LIGHTBALL) {
			controller.baseBubble.Blow();
		}
		// A death ball that lands beside a death bubble removes the unlinked death bubbles
		// together with their colour groups. Otherwise it loses the bonus and frees its own cell.
		if (controller.bubbleData.bubbleSpecial == BubbleSpec.DEATH) {
			// Probe whose only set field is bubbleSpecial; IsBubbleInList compares it with each
			// neighbour through IsDataInBubble.
			BubbleInfo deathBubble = new BubbleInfo();
			deathBubble.bubbleSpecial = BubbleSpec.DEATH;
			if (IsBubbleInList(neighborBubbles, deathBubble)) {
				Dictionary<string, int[]> antideathResult = GetAntideathEffectResult(index, neighborBubbles);
				if (antideathResult["group"].Length > 0) {
					KillBubblesEvent(antideathResult["group"]);
					ShowGreeting(antideathResult["group"].Length);
					usedBonus = true;
				}
				else
					KillBubblesEvent(new int[]{index});
				if (antideathResult["neighbors"].Length > 0) {
					// Cells reached through the colour groups are killed outright here, not just
					// touched.
					KillBubblesEvent(antideathResult["neighbors"]);
				}
			}
			else {
				if (!usedBonus) {
					BonusesObjectsController.Instance.RemoveBonus();
					usedBonus = true;
				}
				BubbleController.FreeBubble(index);
			}
		}
		if (controller.bubbleData.bubbleSpecial != BubbleSpec.RAINBOW
			&& controller.bubbleData.bubbleSpecial != BubbleSpec.FIREBALL
			&& controller.bubbleData.bubbleSpecial != BubbleSpec.AQUABALL
			&& Instance.IsHittedSpecial(neighborBubbles, hitPoint, BubbleSpec.DEATH)
		){
			// This check returns before colour matching, so touching an unlinked death bubble
			// never scores. A save-life booster is spent instead of failing the level, if one is
			// left. Either way the shot ends here, so its neighbour map is cleared for the next.
			neighborBubbles = new Dictionary<int, BubbleInfo>();
			if (BoosterSaveLive.instance.count > 0) {
				BoosterSaveLive.instance.UseBoost();
				return;
			}
			// The failure screen is set up first; input and the aiming pointer are then switched
			// off so no further shot can be fired.
			LevelFailedIngame.Instance.InitInfo(LevelFailedType.TouchDeath);

			LevelManager.Instance.allowPlay = false;
			PointerController.Instance.allowShow = false;
			return;
		}
		
		// A non-rainbow shot that strikes a mystic bubble reveals it. A revealed boost flies into
		// the shot queue and the mystic cell is killed. Any other result replaces the cell with a
		// new bubble of that kind.
		if (controller.bubbleData.bubbleSpecial != BubbleSpec.RAINBOW) {
			// Holds at most the one struck index, so the loop below runs at most once.
			int[] neihgbor = Instance.GetHittedSpecial(neighborBubbles, hitPoint, BubbleSpec.MYSTIC);
			if (neihgbor.Length > 0) {
				for (int i = 0; i < neihgbor.Length; i++) {
					MysticBubble mysticBubble = GameAreaPlay.Instance.bubblesArray[neihgbor[i]].baseBubble as MysticBubble;
					if (mysticBubble != null) {
						BubbleSpec resultBubble = mysticBubble.TouchBubble();
						if (resultBubble == BubbleSpec.RAINBOW
						    || resultBubble == BubbleSpec.LIGHTBALL
						    || resultBubble == BubbleSpec.FIREBALL
						    || resultBubble == BubbleSpec.AQUABALL) {
							StartCoroutine(ShowBoostAnimation(resultBubble, mysticBubble.transform.position));
							KillBubblesEvent(neihgbor);
						}
						else {
							BubbleInfo data = new BubbleInfo();
							data.bubbleSpecial = resultBubble;
							data.color = GBB.GetBaseColor(resultBubble);
							data.counter = GBB.GetBaseCounter(resultBubble);
							//initcb
							int tempIndex = neihgbor[i];
							if (resultBubble == BubbleSpec.BOMB) {
								// A revealed bomb gets StartBombBubble with a counter of 9
								// attached to its initCallback.
								data.initCallback += delegate() {
									StartBombBubble(tempIndex, 9);
								};
							}
							// The old bubble goes at once; the replacement is created, shown and
							// given a collider 0.1 s later.
							GameAreaPlay.Instance.bubblesArray[tempIndex].DestroyBubble();
							SimpleTimer.SetTimeout(delegate() {
								GameAreaPlay.Instance.CreateBubble(tempIndex, data);
								GameAreaPlay.Instance.bubblesArray[tempIndex].ShowBubble(new Vector3());
								GameAreaPlay.Instance.bubblesArray[tempIndex].AddCollider();
							}, 0.1f);
						}
					}
				}
			}
		}
		
		// With no same-colour neighbour, and not a rainbow ball touching any colour, the shot
		// loses the bonus unless it was an aqua ball or the bonus was already used.
		if (!Instance.IsNearMyColor(neighborBubbles, controller.bubbleData.color)) {
			if (!(controller.bubbleData.bubbleSpecial == BubbleSpec.RAINBOW && Instance.IsNearAnyColor(neighborBubbles))) {
				if (controller.bubbleData.bubbleSpecial != BubbleSpec.AQUABALL 
				    && !usedBonus)  {
					BonusesObjectsController.Instance.RemoveBonus();
					usedBonus = true;
				}
			}
		}
		
		// Only coloured balls try a match. Each colour group is scored as its own kill, so the
		// streak rises once per group, and its neighbours are kept under its colour for the touch.
		if (controller.bubbleData.color > 0) 
		{
			Hashtable data = controller.GetColorGroups	();
			// GetColorGroups returns a Hashtable; its "colorGroups" entry maps a key to the cell
			// indexes of one group.
			Dictionary<int, int[]> colorGroups = (Dictionary<int, int[]>)data["colorGroups"];
			if (colorGroups.Count > 0) {
				int tempSum = 0;
				foreach (KeyValuePair<int, int[]>item in colorGroups) {
					BonusesObjectsController.Instance.AddBonus(item.Value.Length);
					// KillBubblesEvent returns the outside neighbours of the group under key 0;
					// they are filed under this group's key.
					touchedNeighbors[item.Key] = KillBubblesEvent(item.Value)[0];
					tempSum += item.Value.Length;
				}
				// The greeting uses the total over all groups, for example groups of 3 and 4 give
				// ShowGreeting(7).
				ShowGreeting(tempSum);
			} else {
				if (!usedBonus) {
					BonusesObjectsController.Instance.RemoveBonus();
					usedBonus = true;
				}
				// A rainbow ball that matched nothing is removed instead of staying on the grid.
				if (controller.bubbleData.bubbleSpecial == BubbleSpec.RAINBOW) {
					KillBubblesEvent(new int[]{index});
				}
				SoundCollection.PlaySound(SoundEffects.BALLS_FAIL);
			}
		}
		
		// Any touched neighbours count as a successful match. Otherwise a fail event is sent and
		// the streak drops to 0, which lowers the per-bubble score of the next kill.
		if (touchedNeighbors.Count > 0) {
			GameEvents.Dispatch(GameEvents.SUCCESSFUL_MATCH);
			foreach (KeyValuePair<int, int[]> item in touchedNeighbors) {
				TouchBubblesEvent(item.Value);
			}
		}
		else {
			GameEvents.Dispatch(GameEvents.FAIL_MATCH);
			//streak drop
			GBB.Streak = 0;
		}
		// Ripple around the landing cell runs after all kills, so bubbles already marked killed
		// are skipped by it.
		AnimationElementsTouch(index, neighborBubbles);
		//clear memory from neighbors
		neighborBubbles = new Dictionary<int, BubbleInfo>();
	}
	
	/// <summary>
	/// After 0.1 s the revealed boost is added as the first queued shot and drawn from the mystic
	/// bubble's position back to its queue slot. The pointer stays hidden until it arrives.
	/// </summary>
	IEnumerator ShowBoostAnimation(BubbleSpec spec, Vector3 pos) 
	{
		yield return new WaitForSeconds(0.1f);
		PointerController.Instance.allowShow = false;
		LevelManager.Instance.shotManager.AddFirstBubble((int)spec);
		
		Transform bubble = LevelManager.Instance.shotManager.CurrentBubbles[0].transform;
		Vector3 oldPosition = bubble.position;
		bubble.position = pos;
		// Flat x/y distance. Speed is twice that per second, so the trip takes about 0.5 s
		// whatever the distance.
		float size = Mathf.Sqrt(Mathf.Pow(pos.x - oldPosition.x, 2) + Mathf.Pow(pos.y - oldPosition.y, 2));
		while (bubble.position != oldPosition)
		{
			bubble.position = Vector3.MoveTowards (bubble.position, oldPosition, size * 2 * Time.deltaTime);
			yield return null;
		}
		PointerController.Instance.allowShow = true;
	}
	
	/// <summary>
	/// Pushes nearby bubbles briefly away from the landing cell and back again. The group is the
	/// two-ring set from GetAnimationEffectResult; the landing cell and killed bubbles are left
	/// out.
	/// </summary>
	public void AnimationElementsTouch(int index, Dictionary<int, BubbleInfo> neighbors)
	{
		Dictionary<string, int[]> animationResult = GetAnimationEffectResult(index, neighbors);
		Vector3 touchedBubblePosition = BubbleController.GetIndexCoordinate(index);
		foreach (int item in animationResult["group"]) 
		{
			// Cells in the group can already be gone from bubblesArray, and those are skipped.
			BubbleController bubbleItem = GameAreaPlay.Instance.bubblesArray.ContainsKey(item) ? GameAreaPlay.Instance.bubblesArray[item] : null;
			if (bubbleItem != null && !bubbleItem.killed && index != item) 
			{
				Vector3 tempPosition = bubbleItem.bubbleGO.localPosition - touchedBubblePosition;
				float tempPosLength = Mathf.Sqrt(Mathf.Pow(bubbleItem.bubbleGO.localPosition.x - touchedBubblePosition.x, 2) + Mathf.Pow(bubbleItem.bubbleGO.localPosition.y - touchedBubblePosition.y, 2));
				// The offset is the direction vector divided by 1.4 times the distance squared, so
				// the push shrinks with distance. At distance 1 the push is 1/1.4 ≈ 0.71 units; at
				// distance 2 it is about 0.36.
				Vector3 tempTarget = bubbleItem.bubbleGO.localPosition + tempPosition / (tempPosLength * tempPosLength * 1.4f);

				float tempBoostLength = Mathf.Sqrt(Mathf.Pow(bubbleItem.bubbleGO.localPosition.x - tempTarget.x, 2) + Mathf.Pow(bubbleItem.bubbleGO.localPosition.y - tempTarget.y, 2));
				// Speed is 13 times the push length, so each leg takes about 1/13 s for any
				// bubble.
				StartCoroutine(MoveBubble(GameAreaPlay.Instance.bubblesArray[item], tempTarget, 13 * tempBoostLength));
			}
		}
	}
	
	/// <summary>
	/// Moves the bubble out to newPosition and then back to where it started. Either leg stops
	/// early once the controller or its bubbleGO is null, for example after the bubble was
	/// destroyed.
	/// </summary>
	public IEnumerator MoveBubble(BubbleController trans, Vector3 newPosition, float speed)
	{
		Vector3 oldPosition = trans.bubbleGO.localPosition;
		while (trans != null && trans.bubbleGO != null && trans.bubbleGO.localPosition != newPosition) 
		{
			trans.bubbleGO.localPosition = Vector3.MoveTowards (trans.bubbleGO.localPosition, newPosition, speed * Time.deltaTime);
			yield return null;
		}
		while (trans != null && trans.bubbleGO != null && trans.bubbleGO.localPosition != oldPosition) 
		{
			trans.bubbleGO.localPosition = Vector3.MoveTowards (trans.bubbleGO.localPosition, oldPosition, speed * Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Runs the once-per-turn effects. Both maps start as copies of the board data. The loop walks
	/// the local copy, and DoInfectEffect reads bubblesDataStep as the start-of-turn state.
	/// </summary>
	public void CheckTurnEvents() 
	{
		List<int> turbidSteps = new List<int>();
		List<int> infectSteps = new List<int>();
		List<int> colorSwitchSteps = new List<int>();
		Dictionary<int, BubbleInfo> bubblesData = new Dictionary<int, BubbleInfo>();
		GameAreaPlay.Instance.bubblesDataStep = new Dictionary<int, BubbleInfo>();

		foreach (KeyValuePair<int, BubbleInfo>item in GameAreaPlay.Instance.bubblesData) {
			bubblesData.Add(item.Key, item.Value);	
			GameAreaPlay.Instance.bubblesDataStep.Add(item.Key, item.Value);
		}
		
		
		foreach (KeyValuePair<int, BubbleInfo>item in bubblesData) {
			// A positive counter ticks down by one, and the new value is shown on the bubble. A
			// bomb reaching 0 explodes 0.3 s later. Unlinked infect and turbid bubbles with a
			// positive counter become spread candidates. An unlinked colour switch with a counter
			// already at 0 switches this turn.
			if (item.Value.counter > 0) {
				item.Value.counter = item.Value.counter - 1;
				GameAreaPlay.Instance.bubblesArray[item.Key].baseBubble.SetCounter(item.Value.counter);
				if (item.Value.bubbleSpecial == BubbleSpec.BOMB && item.Value.counter == 0) {
					// Copy of the key for the delayed delegate.
					int temp_key = item.Key;
					SimpleTimer.SetTimeout(delegate() {
						DoBombEffect(temp_key);
					}, 0.3f);
				}
				if (item.Value.bubbleSpecial == BubbleSpec.INFECT
				    && item.Value.bubbleState != BubbleState.link) {
					infectSteps.Add(item.Key);
				}
				if (item.Value.bubbleSpecial == BubbleSpec.TURBID
				    && item.Value.bubbleState != BubbleState.link) {
					turbidSteps.Add(item.Key);
				}
			} else {
				if (item.Value.bubbleSpecial == BubbleSpec.COLORSWICH
				    && item.Value.bubbleState != BubbleState.link) {
					SoundCollection.PlaySound(SoundEffects.CHANGE_BALL);
					colorSwitchSteps.Add(item.Key);
				}
			}
		}
		if (infectSteps.Count > 0) {
			// The float range is truncated to an index. For 3 candidates, values in [0, 2.9] give
			// 0, 1 or 2. If the first pick spreads nowhere, one more random pick is tried.
			if (!DoInfectEffect(infectSteps[(int)Random.Range(0.0f, infectSteps.Count - 0.1f)])) {
				DoInfectEffect(infectSteps[(int)Random.Range(0.0f, infectSteps.Count - 0.1f)]);
			}
		}
		// Turbid candidates are tried in shuffled order, and at most one spreads per turn: the
		// first that succeeds.
		turbidSteps.shuffle();
		foreach (int index in turbidSteps) {
			if (DoTurbidEffect(index)) {
				break;
			}
		}
		if (colorSwitchSteps.Count > 0) {
			// Every switching bubble changes colour together, at the dark midpoint of the shared
			// material fade.
			StartCoroutine(MaterialAlpha(LevelResourcesManager.Instance.SwichColorMat, SwapAllSwichBall, colorSwitchSteps.ToArray()));
		}
	}
	
	private bool IsNearLago (Dictionary<int, BubbleInfo> neighborBubbles) 
	{
		// True if any neighbour matches a probe whose special is ANY, judged by IsDataInBubble.
		BubbleInfo lagoData = new BubbleInfo();
		lagoData.bubbleSpecial = BubbleSpec.ANY;
		return IsBubbleInList(neighborBubbles, lagoData);
	}
	
	/// <summary>
	/// True only if a neighbour of this kind exists and the raycast struck a bubble that is of this
	/// kind in bubblesData and not linked. A missing hit transform or a missing BubbleManager gives
	/// false.
	/// </summary>
	private bool IsHittedSpecial (Dictionary<int, BubbleInfo> neighborBubbles, RaycastHit2D hitPoint, BubbleSpec special)
	{
		BubbleInfo specialBubble = new BubbleInfo();
		specialBubble.bubbleSpecial = special;
		if (IsBubbleInList(neighborBubbles, specialBubble)) {
			if (hitPoint.transform == null) {
				return false;
			}
			GameObject objBub = hitPoint.transform.gameObject;
			BubbleManager bub = objBub.GetComponent<BubbleManager>();
			if (bub == null) {
				return false;
			}
			BubbleInfo bubbleData = GameAreaPlay.Instance.bubblesData[bub.bubbleIndex];
			if (bubbleData.bubbleSpecial == special && bub.bubbleController.bubbleData.bubbleState != BubbleState.link) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same test as IsHittedSpecial, but it returns the struck index in a one-element array, or an
	/// empty array when the test fails.
	/// </summary>
	private int[] GetHittedSpecial (Dictionary<int, BubbleInfo> neighborBubbles, RaycastHit2D hitPoint, BubbleSpec special) 
	{
		BubbleInfo specialBubble = new BubbleInfo();
		specialBubble.bubbleSpecial = special;
		List<int> _retVal = new List<int>();
		if (IsBubbleInList(neighborBubbles, specialBubble)) {
			if (hitPoint.transform == null) {
				return _retVal.ToArray();
			}
			GameObject objBub = hitPoint.transform.gameObject;
			BubbleManager bub = objBub.GetComponent<BubbleManager>();
			if (bub == null) {
				return _retVal.ToArray();
			}
			BubbleInfo bubbleData = GameAreaPlay.Instance.bubblesData[bub.bubbleIndex];
			if (bubbleData.bubbleSpecial == special 
			    && bub.bubbleController.bubbleData.bubbleState != BubbleState.link) {
				_retVal.Add(bub.bubbleIndex);
			}
		}
		return _retVal.ToArray();
	}
	
	/// <summary>
	/// Returns the index of a struck bomb that is among the neighbours, and 0 when there is no hit,
	/// no BubbleManager or no bomb.
	/// </summary>
	private int IsHittedBomb (Dictionary<int, BubbleInfo> neighborBubbles, RaycastHit2D hitPoint)
	{
		if (hitPoint.transform == null) {
			return 0;
		}
		BubbleInfo specialBubble = new BubbleInfo();
		specialBubble.bubbleSpecial = BubbleSpec.BOMB;
		if (IsBubbleInList(neighborBubbles, specialBubble)) {
			GameObject objBub = hitPoint.transform.gameObject;
			BubbleManager bub = objBub.GetComponent<BubbleManager>();
			if (bub == null) {
				return 0;
			}
			BubbleInfo bubbleData = GameAreaPlay.Instance.bubblesData[bub.bubbleIndex];
			if (bubbleData.bubbleSpecial == BubbleSpec.BOMB) {
				return bub.bubbleIndex;
			}
		}
		return 0;
	}
	
	private bool IsNearMyColor (Dictionary<int, BubbleInfo> neighborBubbles, int color)
	{
		BubbleInfo colorBubble = new BubbleInfo();
		colorBubble.color = color;
		// The true flag makes IsDataInBubble compare colour only.
		return IsBubbleInList(neighborBubbles, colorBubble, true);
	}
	
	private bool IsNearAnyColor (Dictionary<int, BubbleInfo> neighborBubbles)
	{
		BubbleInfo colorBubble = new BubbleInfo();
		// Stops at the first colour in GBB.COLORS that some neighbour matches.
		foreach (int color in GBB.COLORS) {
			colorBubble.color = color;
			if (IsBubbleInList(neighborBubbles, colorBubble, true)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Linear scan that stops at the first match; an empty map gives false.
	/// </summary>
	private bool IsBubbleInList (Dictionary<int, BubbleInfo> neighborBubbles, BubbleInfo data, bool onlyColor = false)
	{
		foreach (KeyValuePair<int, BubbleInfo>item in neighborBubbles) {
			if (BubbleController.IsDataInBubble(data, item.Value, onlyColor)) {
				return true;		
			}
		}
		return false;
	}
	#endregion //bubbles events controll
	
	//=====================================
	#region triggered events
	#region boxes
	
	#region Greeting
	private void ShowGreeting (int cnt)
	{
		// Passes the number of cleared bubbles to GreetingManager.
		GreetingManager.Instance.ShowGreeting(cnt);
	}
	#endregion	//Greeting
	#endregion	//boxes
	#region kill events
	/// <summary>
	/// Scores and removes a group. Each bubble earns 10 + 5 × streak, read before the streak rises.
	/// With streak 2, four bubbles score 20 each, 80 goes to Level.Score, and the streak becomes 3.
	/// Returns, under key 0, the neighbours of the cleared cells that lie outside the group, each
	/// listed once.
	/// </summary>
	public Dictionary<int, int[]> KillBubblesEvent (int[] indexes)
	{
		SoundCollection.PlaySound(SoundEffects.BUBBLE_DELETE);
		GVars.AddToLevelStats("killedBubbles", indexes.Length);
		//touched neighbors of this group
		Dictionary<int, int[]> retVal = new Dictionary<int, int[]>();
		//default 10 points for each bubble
		int bubbleScore = 10 + GBB.Streak * 5;
		//increase streak by one
		GBB.Streak++;
		Vector3[] positions = new Vector3[indexes.Length];
		bool[] idx_is_exists = new bool[indexes.Length];
		for (int i = 0; i < indexes.Length; i ++) {
			//some bomb can destroy this bubble
			idx_is_exists[i] = GameAreaPlay.Instance.bubblesArray.ContainsKey(indexes[i]);
			if (idx_is_exists[i]) {
				// Every existing cell is marked killed before any removal, so animations and bomb
				// checks started later skip them.
				GameAreaPlay.Instance.bubblesArray[indexes[i]].killed = true;
				positions[i] = GameAreaPlay.Instance.bubblesArray[indexes[i]].bubbleGO.localPosition;
			}
		}
		
		// One shared NONE record is written into every cleared cell of bubblesData.
		BubbleInfo room = new BubbleInfo();
		room.bubbleSpecial = BubbleSpec.NONE;
		ArrayList allNeighbors = new ArrayList();
		for (int i = 0; i < indexes.Length; i ++) {
			//should not kill lock
			if (GameAreaPlay.Instance.bubblesData[indexes[i]].bubbleSpecial != BubbleSpec.LOCK) {
				GameAreaPlay.Instance.bubblesData[indexes[i]] = room;
				if (idx_is_exists[i]) {
					GameObject aniS = AnimationManager.ShowAnimation(AnimationType.SHOW_SCORE, GameAreaPlay.Instance.bubblesArray[indexes[i]].bubbleGO.position + new Vector3(0, 0, -0.5f));
					aniS.GetComponent<ScoreEffects>().PlayEffect(bubbleScore, GameAreaPlay.Instance.bubblesArray[indexes[i]].baseBubble._color);
					GameAreaPlay.Instance.bubblesArray[indexes[i]].baseBubble.Blow();
				}
				Dictionary<int, BubbleInfo> neighbors = BubbleController.GetNeighbors(indexes[i]);
				if (neighbors.Count > 0) {
					foreach (KeyValuePair<int, BubbleInfo>item in neighbors) {
						// Keeps out the cell itself, other group members and cells already
						// collected.
						if (item.Key != indexes[i] && !indexes.Contains(item.Key) && !allNeighbors.Contains(item.Key)) {
							allNeighbors.Add(item.Key);
						}
					}
				}
				
				
			} else if (idx_is_exists[i]) {
				// A lock in the group is not removed: it is unlocked, turned into BASE and the
				// lock display refreshed. It still counts toward indexes.Length in the score.
				LockBubble lock_bubble = GameAreaPlay.Instance.bubblesArray[indexes[i]].baseBubble as LockBubble;
				lock_bubble.Unlock();
				GameAreaPlay.Instance.bubblesArray[indexes[i]].bubbleData.bubbleSpecial = BubbleSpec.BASE;
				GameAreaPlay.Instance.UpdateLocks();
			}
		}
		//global score update from instance level manager
		Level.Instance.Score += (indexes.Length * bubbleScore);
		retVal[0] = (int[])allNeighbors.ToArray(typeof(int));
		return retVal;
	}
	
	/// <summary>
	/// Applies the touch reactions to cells beside a cleared group. Unlinked frozen bubbles are
	/// collected and thawed after the scan. At most one unlinked bomb whose counter is above 100 is
	/// armed per call, with a counter of 10.
	/// </summary>
	private void TouchBubblesEvent (int[] indexes)
	{
		List<int> freezListIndex = new List<int>();
		bool haveNewBomb = false;
		for (int i = 0; i < indexes.Length; i ++) {
			if (GameAreaPlay.Instance.bubblesArray.ContainsKey(indexes[i])) {
				//frozen
				if (GameAreaPlay.Instance.bubblesData[indexes[i]].bubbleSpecial == BubbleSpec.FREEZ
				    && GameAreaPlay.Instance.bubblesData[indexes[i]].bubbleState != BubbleState.link) {
					freezListIndex.Add(indexes[i]);
				}
			
				if (GameAreaPlay.Instance.bubblesData[indexes[i]].bubbleSpecial == BubbleSpec.BOMB
				    && GameAreaPlay.Instance.bubblesData[indexes[i]].counter > 100
				    && GameAreaPlay.Instance.bubblesData[indexes[i]].bubbleState != BubbleState.link
				    && ! haveNewBomb) {
					StartBombBubble(indexes[i], 10);
					haveNewBomb = true;
				}
			}
		}
		if (freezListIndex.Count > 0) {
			foreach (int item in freezListIndex) {
				UnfrozeBubble(item);
			}
		}
	}
	
	private void UnfrozeBubble (int index)
	{
		// The data becomes BASE before the view thaws. The cast requires the base bubble to be a
		// FrozenBubble.
		GameAreaPlay.Instance.bubblesData[index].bubbleSpecial = BubbleSpec.BASE;
		FrozenBubble _baseFrozen = (FrozenBubble)GameAreaPlay.Instance.bubblesArray[index].baseBubble;
		_baseFrozen.Unfrozen();
	}

	private void StartBombBubble (int index, int count = 10)
	{
		// The cast requires the base bubble to be a BombBubble.
		BombBubble _baseBomb = (BombBubble)GameAreaPlay.Instance.bubblesArray[index].baseBubble;
		_baseBomb.Activate();
		_baseBomb.SetCounter(count);
		SoundCollection.PlaySound(SoundEffects.BOMB_ACTIV);
        // The data counter matches the display. With count 10, CheckTurnEvents reaches 0 on the
        // tenth following turn and DoBombEffect fires 0.3 s later.
        GameAreaPlay.Instance.bubblesData[index].counter = count;
	}

	#endregion	//kill events
	#region turn events
	//каждый шаг меняем цвета шарика у заразных шариков
	private bool DoInfectEffect (int index)
	{
		// Gets the linked INFECT group around index and its neighbours from the start-of-turn
		// data. It collects BASE neighbours at offsets gameAreaWidth − 1 and gameAreaWidth from
		// the index or any group member, keeps only those on the same line as the first one found,
		// and infects one at random. Returns true when a bubble was infected.
		bool _retVal = false;
		BubbleSpecialManager specialBubble = GameAreaPlay.Instance.bubblesArray[index].bubbleGO.GetComponent<BubbleSpecialManager>();
		Dictionary<string, int[]> targets = BubbleController.GetLinkedGroup(GameAreaPlay.Instance.bubblesDataStep, index, BubbleSpec.INFECT);
		int temp_l = index;
		ArrayList group = new ArrayList();
		if (targets["groupNeighbors"].Length > 0) {
			// Step i = −1 uses index itself; the later steps use each group member.
			for (int i = -1; i< targets["group"].Length; i++) {
				if (i > -1) {
					temp_l = targets["group"][i];
				}
				for (int j = 0; j < targets["groupNeighbors"].Length; j++) {
					// With a width of w, cell c looks at c + w − 1 and c + w.
					if (targets["groupNeighbors"][j] == temp_l + GBB.gameAreaWidth - 1 || targets["groupNeighbors"][j] == temp_l + GBB.gameAreaWidth) {
						if (!group.Contains(targets["groupNeighbors"][j]) 
						    && GameAreaPlay.Instance.bubblesDataStep[targets["groupNeighbors"][j]].bubbleSpecial == BubbleSpec.BASE) {
							group.Add(targets["groupNeighbors"][j]);
						}
					}
				}
			}
		}
		if (group.Count > 0) {
			//find row
			ArrayList row_one = new ArrayList();
			// −1 means no line chosen yet; the first collected cell fixes it.
			int row_one_l = -1;
			foreach (int item in group) {
				if (row_one_l == -1) {
					row_one.Add(item);
					row_one_l = BubbleController.GetIndexPosition(item)["line"];
				} else {
					if (BubbleController.GetIndexPosition(item)["line"] == row_one_l) {
						row_one.Add(item);
					}
				}
			}
			group = new ArrayList();
			// The integer overload of Random.Range excludes its maximum, so any of the row's cells
			// can be picked.
			group.Add(row_one[UnityEngine.Random.Range(0, row_one.Count)]);
			int[] tar_targets = (int[])group.ToArray(typeof(int));
			_retVal = (tar_targets.Length > 0) ? true : false;
			if (_retVal) {
				SoundCollection.PlaySound(SoundEffects.BUBBLE_INFECTED);
			}
			for (int i = 0; i < tar_targets.Length; i ++) {
				int idx = tar_targets[i];
				BubbleInfo bubble = new BubbleInfo();
				bubble.bubbleSpecial = BubbleSpec.INFECT;
				// The old bubble is replaced outright. The new INFECT record takes the old
				// bubble's _color minus 10.
				bubble.color = GameAreaPlay.Instance.bubblesArray[idx].baseBubble._color - 10;
				GameAreaPlay.Instance.bubblesArray[idx].DestroyBubble();
				GameAreaPlay.Instance.CreateBubble(idx, bubble);
				GameAreaPlay.Instance.bubblesArray[idx].ShowBubble(new Vector3());
				GameAreaPlay.Instance.bubblesArray[idx].AddCollider();
				AnimationManager.ShowAnimation(AnimationType.SHOW_INFECT, GameAreaPlay.Instance.bubblesArray[idx].bubbleGO.position + new Vector3(0, 0, -0.5f));
			}
			// Counts one successful infection per call.
			BoosterAntiInfect.CountInfect++;
		}
		return _retVal;
	}
	/// <summary>
	/// Turns the first eligible neighbour of index into a turbid bubble. Eligible means BASE, not
	/// linked and not in the locks state. The while loop exits after one pass because of the break.
	/// Returns true if any neighbour was eligible.
	/// </summary>
	private bool DoTurbidEffect (int index)
	{
		bool _retVal = false;
		Dictionary<int, BubbleInfo> neighbors = BubbleController.GetNeighbors(index);
		ArrayList group = new ArrayList();
		foreach (KeyValuePair<int, BubbleInfo> item in neighbors) {
			if (item.Value.bubbleSpecial == BubbleSpec.BASE 
			    && item.Value.bubbleState != BubbleState.link
			    && item.Value.bubbleState != BubbleState.locks) {
				group.Add(item.Key);
			}
		}
		if (group.Count > 0) {
			_retVal = true;
			int i = 0;
			while (i<group.Count) {
				int item_l = (int)group[i];
				BubbleInfo bubble = new BubbleInfo();
				bubble.bubbleSpecial = BubbleSpec.TURBID;
				// Each turn takes 1 off, so the new bubble stays a spread candidate for 10000
				// turns.
				bubble.counter = 10000;
				bubble.color = GameAreaPlay.Instance.bubblesArray[item_l].baseBubble._color;
				GameAreaPlay.Instance.bubblesArray[item_l].DestroyBubble();
				GameAreaPlay.Instance.CreateBubble(item_l, bubble);
				GameAreaPlay.Instance.bubblesArray[item_l].ShowBubble(new Vector3());
				GameAreaPlay.Instance.bubblesArray[item_l].AddCollider();
				break;
			}
		}
		return _retVal;
	}
	/// <summary>
	/// Does nothing if the cell is gone or already marked killed, for example when it was cleared
	/// during the 0.3 s delay. Otherwise the bomb counter is lowered, play and the pointer stop,
	/// the failure is reported as an explosion, and the bubble is destroyed with effects.
	/// </summary>
	private void DoBombEffect (int index, string type = "loose_Bomb")
	{
		if (GameAreaPlay.Instance.bubblesArray.ContainsKey(index) && !GameAreaPlay.Instance.bubblesArray[index].killed) {
            BoosterDeleteBomb.CountBomb--;
            LevelManager.Instance.allowPlay = false;
			PointerController.Instance.allowShow = false;
			LevelFailedIngame.Instance.InitInfo(LevelFailedType.Explosion);
			SoundCollection.PlaySound(SoundEffects.BOMB_EXP);
			AnimationManager.ShowAnimation(AnimationType.SHOW_BOMB_EXP, GameAreaPlay.Instance.bubblesArray[index].bubbleGO.position + new Vector3(0, 0, -0.5f));
			
			GameAreaPlay.Instance.bubblesArray[index].bubbleGO.GetComponent<BubbleManager>().bubbleController.DestroyBubble(true);
		}
	}
	private void DoColorSwichEffect (int index) 
	{
		// Bubbles that are not ColorSwichBubble are ignored. For a switch, the view advances and
		// the data colour takes the view's new colour so that matching uses it.
		BubbleManager manager = GameAreaPlay.Instance.bubblesArray[index].bubbleGO.GetComponent<BubbleManager>();
		ColorSwichBubble bubble = manager.bubbleController.baseBubble as ColorSwichBubble;
		if (bubble != null) {
			bubble.ChangeState();
			manager.bubbleController.bubbleData.color = bubble.GetNewColor();
		}
	}
	
	private void SwapAllSwichBall (int[] indexes)
	{
		// Applies the switch to every index collected in CheckTurnEvents.
		foreach (int tempIndex in indexes) {
			DoColorSwichEffect(tempIndex);
		}
	}
	
	/// <summary>
	/// Changes the material's rgb by 2 per second, from its current value down to 0.5 and back up
	/// to 1, about 0.25 s each way from 1.0. The swap callback runs at the darkest point.
	/// </summary>
	IEnumerator MaterialAlpha (Material mat, System.Action<int[]> swapCallback, int[] indexes) 
	{
		Color matColor = mat.color;
		while (matColor.r > 0.5f) {
			float temp = matColor.r - Time.deltaTime * 2;
			matColor.r = temp;
			matColor.g = temp;
			matColor.b = temp;
			mat.color = matColor;
			yield return null;
		}
		// The loops overshoot by up to one frame's step, so exact values are set at each end.
		matColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		mat.color = matColor;
		if (swapCallback != null) {
			swapCallback(indexes);
		}
		while (matColor.r < 1.0f) {
			float temp = matColor.r + Time.deltaTime * 2;
			matColor.r = temp;
			matColor.g = temp;
			matColor.b = temp;
			mat.color = matColor;
			yield return null;
		}
		matColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		mat.color = matColor;
	}
	
	#endregion //turn events
	#region find keys

	/// <summary>
	/// Seeds from the first unlinked neighbour and adds its unlinked neighbours, then one more ring
	/// of unlinked cells, always leaving out the landing index. The index is then added.
	/// "neighbors" lists cells next to that group that are outside it. With no unlinked neighbour,
	/// the group is just the index and "neighbors" is empty.
	/// </summary>
	private Dictionary<string, int[]> GetApocalypseEffectResult (int index, Dictionary<int, BubbleInfo> neighbors)
	{
		Dictionary<string, int[]> _retVal = new Dictionary<string, int[]>();
		ArrayList revealedArray = new ArrayList();
		//all for animation
		ArrayList animArray = new ArrayList();
		
		
		foreach (KeyValuePair<int, BubbleInfo> item in neighbors) {
			if (item.Value.bubbleState != BubbleState.link) {
				animArray.Add(item.Key);
				// Only one seed is taken, the first that dictionary enumeration yields.
				break;
			}
		}
		
		ArrayList level1 = new ArrayList();
		int[] itemsArray = new int[0];
		if (animArray.Count > 0) {
			itemsArray = (int[])animArray.ToArray(typeof(int));
			for (int i = 0; i < itemsArray.Length; i++) {
				Dictionary<int, BubbleInfo> children1 = BubbleController.GetNeighbors(itemsArray[i]);
				if (children1.Count > 0) {
					foreach (KeyValuePair<int, BubbleInfo> item in children1) {
						if (item.Key != index && !animArray.Contains(item.Key) && !level1.Contains(item.Key) && item.Value.bubbleState != BubbleState.link) {
							level1.Add(item.Key);
							animArray.Add(item.Key);
						}
					}
				}
			}
		}
		if (animArray.Count > 0) {
			itemsArray = (int[])animArray.ToArray(typeof(int));
			// Walks a snapshot of the first pass, so cells up to two steps from the seed join.
			for (int i = 0; i < itemsArray.Length; i++) {
				Dictionary<int, BubbleInfo> children2 = BubbleController.GetNeighbors(itemsArray[i]);
				if (children2.Count > 0) {
					foreach (KeyValuePair<int, BubbleInfo> item in children2) {
						if (item.Key != index && !animArray.Contains(item.Key) && !level1.Contains(item.Key) && item.Value.bubbleState != BubbleState.link) {
							animArray.Add(item.Key);
						}
					}
				}
			}
		}
		//all for boost effect
		//animated + index include for boost
		if (animArray.Count > 0) {
			animArray.Add(index);
			itemsArray = (int[])animArray.ToArray(typeof(int));
			for (int i = 0; i < itemsArray.Length; i++) {
				Dictionary<int, BubbleInfo> children2 = BubbleController.GetNeighbors(itemsArray[i]);
				if (children2.Count > 0) {
					foreach (KeyValuePair<int, BubbleInfo> item in children2) {
						if (item.Key != index && !animArray.Contains(item.Key) && !level1.Contains(item.Key)) {
							revealedArray.Add(item.Key);
						}
					}
				}
			}
		} else {
			animArray.Add(index);
			itemsArray = (int[])animArray.ToArray(typeof(int));
		}
		_retVal["group"] = itemsArray;
		_retVal["neighbors"] = (int[])revealedArray.ToArray(typeof(int));
		return _retVal;
	}
	
	/// <summary>
	/// Same two-ring walk as GetApocalypseEffectResult but without the link filter. It returns only
	/// "group", with the index appended. An empty neighbour map gives an empty group.
	/// </summary>
	private Dictionary<string, int[]> GetAnimationEffectResult (int index, Dictionary<int, BubbleInfo> neighbors)
	{
		Dictionary<string, int[]> _retVal = new Dictionary<string, int[]>();
		ArrayList animArray = new ArrayList();
		foreach (KeyValuePair<int, BubbleInfo> item in neighbors) {
			animArray.Add(item.Key);
			break;
		}
		ArrayList level1 = new ArrayList();
		int[] itemsArray = new int[0];
		if (animArray.Count > 0) {
			itemsArray = (int[])animArray.ToArray(typeof(int));
			for (int i = 0; i < itemsArray.Length; i++) {
				Dictionary<int, BubbleInfo> children1 = BubbleController.GetNeighbors(itemsArray[i]);
				if (children1.Count > 0) {
					foreach (KeyValuePair<int, BubbleInfo> item in children1) {
						if (item.Key != index && !animArray.Contains(item.Key) && !level1.Contains(item.Key)) {
							level1.Add(item.Key);
							animArray.Add(item.Key);
						}
					}
				}
			}
		}
		if (animArray.Count > 0) {
			itemsArray = (int[])animArray.ToArray(typeof(int));
			for (int i = 0; i < itemsArray.Length; i++) {
				Dictionary<int, BubbleInfo> children2 = BubbleController.GetNeighbors(itemsArray[i]);
				if (children2.Count > 0) {
					foreach (KeyValuePair<int, BubbleInfo> item in children2) {
						if (item.Key != index && !animArray.Contains(item.Key) && !level1.Contains(item.Key)) {
							animArray.Add(item.Key);							
						}
					}
				}
			}
		}
		//all for boost effect
		//animated + index include for boost
		if (animArray.Count > 0)
		{
			animArray.Add(index);
			itemsArray = (int[])animArray.ToArray(typeof(int));
		}
		_retVal["group"] = itemsArray;
		return _retVal;
	}
	
	/// <summary>
	/// Builds a horizontal blast. It starts from a cell one line over from the landing cell and
	/// sweeps up to 4 places one way and 3 the other, within places 1..maxRange. If fewer than 2
	/// cells result, it sweeps the landing line itself up to 3 places each side. "neighbors"
	/// collects the cells next to the blast.
	/// </summary>
	private Dictionary<string, int[]> GetFireEffectResult (int index, Dictionary<int, BubbleInfo> neighbors)
	{
		Dictionary<string, int[]> _retVal = new Dictionary<string, int[]>();
		ArrayList revealedArray = new ArrayList();
		Dictionary<string, int> infoLine = BubbleController.GetIndexPosition(index);
		int left = index;
		// Line −1 leaves left at index and does not add the landing cell.
		if (infoLine["line"] != -1) {
			revealedArray.Add(index);
			// Keeps index − 17 if GetIndexPosition reports it exactly one line after the landing
			// line, and otherwise uses index − 16.
			left = index - 17;
			if (BubbleController.GetIndexPosition(left)["line"] - infoLine["line"] != 1) {
				left = index - 16;
			}
		}
		int position = BubbleController.GetIndexPosition(left)["inlinePosition"];
		int maxRange = BubbleController.GetIndexPosition(left)["isLineSmall"] == 1 ? 16 : 17;
		// True only on the first step of each sweep, so only the start cell can end it. A lock
		// there is taken and stops the sweep; a linked cell there stops it empty. The flag clears
		// even when that step's cell is missing.
		bool isLock = true;
		for (int i = 0; i < 4; i++) {
			if (position - i <= 0 || position - i > maxRange || !GameAreaPlay.Instance.bubblesArray.ContainsKey(left - i)) {
			} else {
				if (isLock && GameAreaPlay.Instance.bubblesArray[left - i].bubbleData.bubbleSpecial == BubbleSpec.LOCK) {
					revealedArray.Add(left - i);
					break;
				}
				
				if (isLock && GameAreaPlay.Instance.bubblesArray[left - i].bubbleData.bubbleState == BubbleState.link) {
					break;
				}
				revealedArray.Add(left - i);
			}
			isLock = false;
		}
		isLock = true;
		// Starts at 1 so the start cell is not counted twice.
		for (int i = 1; i < 4; i ++) {
			if (position + i <= 0 || position + i > maxRange || !GameAreaPlay.Instance.bubblesArray.ContainsKey(left + i)) {
			} else {
				if (isLock && GameAreaPlay.Instance.bubblesArray[left + i].bubbleData.bubbleSpecial == BubbleSpec.LOCK) {
					revealedArray.Add(left + i);
					break;
				}
				if (isLock && GameAreaPlay.Instance.bubblesArray[left + i].bubbleData.bubbleState == BubbleState.link) {
					break;
				}
				revealedArray.Add(left + i);
			}
			isLock = false;
		}
		//basta!
		if (revealedArray.Count < 2) {
			// Each direction stops at the first cell that fails CheckLineFireBoost.
			for (int i=1; i <= 3; i ++) {
				if (CheckLineFireBoost(index, infoLine, i, 1)) {
					revealedArray.Add(index + i);
				} else {
					break;
				}
			}
			for (int i=1; i <= 3; i ++) {
				if (CheckLineFireBoost(index, infoLine, i, -1)) {
					revealedArray.Add(index - i);
				} else {
					break;
				}
			}
		}
		//revealed neighbors
		ArrayList neighborsArray = new ArrayList();
		if (revealedArray.Count > 0) {
			for (int i=0; i < revealedArray.Count; i++) {
				Dictionary<int, BubbleInfo> children1 = BubbleController.GetNeighbors((int)revealedArray[i]);
				if (children1.Count > 0) {
					foreach (KeyValuePair<int, BubbleInfo> item in children1) {
						if (item.Key != index && !revealedArray.Contains(item.Key)) {
							neighborsArray.Add(item.Key);
						}
					}
				}
			}
		}
		_retVal["group"] = (int[])revealedArray.ToArray(typeof(int));
		_retVal["neighbors"] = (int[])neighborsArray.ToArray(typeof(int));
		return _retVal;
	}
	
	private bool CheckLineFireBoost (int index, Dictionary<string, int> infoLine, int counter, int plusOrMinus)
	{
		// A cell missing from bubblesArray fails. bubblesData must hold the cell once bubblesArray
		// does.
		if (!GameAreaPlay.Instance.bubblesArray.ContainsKey(index + counter * plusOrMinus))
		{
			return false;
		}
		// A NONE special counts as an empty cell.
		if (GameAreaPlay.Instance.bubblesData[index + counter * plusOrMinus].bubbleSpecial == BubbleSpec.NONE)
		{
			return false;
		}
		// A place past either end of the line (places run from 1) is in the next or previous line.
		if (infoLine["isLineSmall"] == 1 & (infoLine["inlinePosition"] + counter * plusOrMinus > GBB.gameAreaSize - 1 | infoLine["inlinePosition"] + counter * plusOrMinus <= 0)) {
			return false;
		}
		if (infoLine["isLineSmall"] == 0 & (infoLine["inlinePosition"] + counter * plusOrMinus > GBB.gameAreaSize | infoLine["inlinePosition"] + counter * plusOrMinus <= 0)) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Takes the unlinked death neighbours plus the landing index as "group". "neighbors" is every
	/// member of the colour groups of those cells, each once, excluding the group itself. No
	/// unlinked death neighbour gives two empty arrays.
	/// </summary>
	private Dictionary<string, int[]> GetAntideathEffectResult (int index, Dictionary<int, BubbleInfo> neighbors)
	{
		Dictionary<string, int[]> _retVal = new Dictionary<string, int[]>();
		ArrayList level0 = new ArrayList();
		foreach (KeyValuePair<int, BubbleInfo> item in neighbors) {
			if (item.Value.bubbleSpecial == BubbleSpec.DEATH
			    && GameAreaPlay.Instance.bubblesArray[item.Key].bubbleData.bubbleState != BubbleState.link) {
				level0.Add(item.Key);
			}
		}
		ArrayList all_addeds = new ArrayList();
		int[] gott = new int[0];
		if (level0.Count > 0) {
			level0.Add(index);
			gott = (int[])level0.ToArray(typeof(int));
			for (int i = 0; i < gott.Length; i++) {
				Dictionary<int, int[]> colorGroups = (Dictionary<int, int[]>)GameAreaPlay.Instance.bubblesArray[gott[i]].GetColorGroups()["colorGroups"];
				if (colorGroups.Count > 0) {
					foreach (KeyValuePair<int, int[]>z in colorGroups) {
						foreach (int dc in z.Value) {
							if (dc != index && !level0.Contains(dc) && !all_addeds.Contains(dc)) {
								all_addeds.Add(dc);
							}
						}
					}
				}
			}
		}
		_retVal["group"] = gott;
		_retVal["neighbors"] = (int[])all_addeds.ToArray(typeof(int));
		return _retVal;
	}
	#endregion //find keys
	#endregion //triggered events
	//=======================================================
	
	//======================================EndLevel=============
	public void finishLevelAnswer (JSONObject data) {
			// Logs at error level only; data is not read.
			WDebug.LogError("finishLevelAnswer");
	}
	//======================================BookLoaded=============
	private void BookWasLoaded()
	{
		// Starts ProcessLoad, which only logs after 0.1 s.
		StartCoroutine(ProcessLoad());
	}
	IEnumerator ProcessLoad ()
	{
		yield return new WaitForSeconds(0.1f);

        WDebug.LogError("ProcessLoad");
	}
	
	
	//======================================Events-========================
	private delegate void EventHandler();
	private void AfterFadeIn()
	{
        WDebug.LogError("AfterFadeIn");
	}
	//======================================UserStats=============
	private void AfterUserStats()
	{
        WDebug.LogError("AfterUserStats");
	}

	public IEnumerator DoEndLevelEffect (string type)
	{
		// Shots and the pointer stop before either outcome.
		LevelManager.Instance.allowPlay = false;
		PointerController.Instance.HidePoints(false);

		// Any string other than "win" is treated as giving up with NoScore, reported at once. A
		// win waits 2.2 s after LevelComplite before calling OnGameWin.
		if (type == "win") {
            FieldEvents.LevelComplite(true);
			yield return new WaitForSeconds(2.2f);

            TaskManager.OnGameWin();
		} else {
            TaskManager.OnGiveUp(LevelFailedType.NoScore);
		}

		yield return null;
	}
	public void DoEndLevelEffectNonCoroutine (string type) {
		// Lets code that is not itself a coroutine start the end-of-level sequence on this
		// component.
		StartCoroutine(DoEndLevelEffect(type));
	}
}
