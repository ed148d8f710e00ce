/*
 * Wraps one board bubble, its index, BubbleInfo and built GameObject, plus static helpers over the
 * shared board in GameAreaPlay.Instance, where bubblesData maps 1-based indexes to BubbleInfo and
 * bubblesArray maps them to controllers. Indexes form an offset grid: each pair of rows holds a
 * full row of gameAreaWidth cells, then a short row one cell narrower, shifted half a bubble.
 * GetIndexPosition decodes that layout, GetAllowedNearIndexes turns it into neighbour offsets, and
 * neighbour, free-cell and flood-fill group searches build on those. Emptying a cell writes a
 * BubbleInfo marked NONE rather than removing the key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BubbleController {
	public BubbleInfo bubbleData;

	/// <summary>
	/// Board index from 1; the data-only constructor leaves it 0.
	/// </summary>
	public int index;
	protected int bubbleType;
	public Transform bubbleGO;
	public bool killed = false;
	public BaseBubble baseBubble;
	public CircleCollider2D collider2d;

	public BubbleController(int index, BubbleInfo data) {
		this.index = index;
		bubbleData = data;
	}
	public BubbleController(BubbleInfo data) {
		bubbleData = data;
	}

	public void DestroyBubble() {
		DestroyBubble(true);
	}
	/// <summary>
	/// Drops the controller from bubblesArray and, if the cell has data, replaces it with an empty
	/// BubbleInfo marked NONE, which neighbour and free-cell lookups treat as empty. The GameObject
	/// is destroyed only when requested.
	/// </summary>
	public void DestroyBubble(bool destroyGameObject) {
		if(GameAreaPlay.Instance.bubblesArray.ContainsKey(index)) {
			GameAreaPlay.Instance.bubblesArray.Remove(index);
		}
		if(GameAreaPlay.Instance.bubblesData.ContainsKey(index)) {
			BubbleInfo bubbleInfo = new BubbleInfo();
			bubbleInfo.bubbleSpecial = BubbleSpec.NONE;
			GameAreaPlay.Instance.bubblesData[index] = bubbleInfo;
		}
		if(destroyGameObject && bubbleGO && bubbleGO.gameObject) {
			GameObject.Destroy(bubbleGO.gameObject);
		}
	}

	public virtual void ShowBubble(Vector3 startPosition) {
		
	}
	public virtual void CreateBubble() {

	}
	/// <summary>
	/// An existing CircleCollider2D is kept as is; only a newly added one gets radius 0.45.
	/// </summary>
	public void AddCollider() {
		collider2d = bubbleGO.GetComponent<CircleCollider2D>();
		if(collider2d == null) {
			collider2d = bubbleGO.gameObject.AddComponent<CircleCollider2D>();
			collider2d.radius = 0.45f;
		}
	}
	protected void BubbleConstructor(Vector3 startPosition, string bubbleType) {
		BubbleConstructor(startPosition, bubbleType, "stayOnField");
	}
	/// <summary>
	/// Builds the object under the bubbles container with its rotation. Only the stayOnField role
	/// gets the grid coordinate, offset by startPosition, and layer 23; other roles sit at the
	/// container's origin. A component named "Bubble" + type + "Manager" is added by name, plus a
	/// BubbleManager linking back to this controller and index.
	/// </summary>
	protected void BubbleConstructor(Vector3 startPosition, string bubbleType, string bubbleRole) {
		Vector3 coordinate = new Vector3(0, 0, 0);
		if(bubbleRole == "stayOnField") {
			coordinate = GetCoordinate(startPosition);
		}
		
		GameObject bubbleGO = new GameObject();
		this.bubbleGO = bubbleGO.transform;
		this.bubbleGO.parent = GameAreaPlay.Instance.bubblesAreaContainer.transform;
		this.bubbleGO.rotation = GameAreaPlay.Instance.bubblesAreaContainer.transform.rotation;
		this.bubbleGO.localPosition = coordinate;
		this.bubbleGO.name = "Bubble" + bubbleType + index.ToString();
		this.bubbleGO.tag = "Bubble";
		this.bubbleGO.gameObject.AddComponent("Bubble" + bubbleType + "Manager");

		BubbleManager bubbleManager = this.bubbleGO.gameObject.AddComponent<BubbleManager>();
		bubbleManager.bubbleController = this;
		bubbleManager.bubbleIndex = index;

		if(bubbleRole == "stayOnField") {
			this.bubbleGO.transform.gameObject.layer = 23;
		}
	}
	protected Dictionary<string, int> GetIndexPosition() {
		return GetIndexPosition(index);
	}
	/// <summary>
	/// With W = gameAreaWidth, each row pair spans 2W − 1 indexes. Lines run −1, −2, −3 downward
	/// and inlinePosition starts at 1. Example with W = 10: index 1 is line −1, position 1, full;
	/// index 11 is line −2, position 1, short; index 20 is line −3, position 1, full.
	/// </summary>
	public static Dictionary<string, int> GetIndexPosition(int index) {
		Dictionary<string, int> result = new Dictionary<string, int>();

		int line = index / (GBB.gameAreaWidth * 2 - 1);
		int indexInLine = index % (GBB.gameAreaWidth * 2 - 1);
		
		int lineFor = -line * 2 - 1;
		// A remainder of 0 is the last cell of the previous pair. Example with W = 10: index 19
		// ends as line −2, short, position 9.
		if(indexInLine == 0) {
			lineFor += 2;
			indexInLine = GBB.gameAreaWidth * 2 - 1;
		}
		
		int gameAreaPlacePosition;
		if(indexInLine > GBB.gameAreaWidth) {
			lineFor--;
			gameAreaPlacePosition = indexInLine % GBB.gameAreaWidth;
			
			result["isLineSmall"] = 1;
		} else {
			result["isLineSmall"] = 0;
			gameAreaPlacePosition = indexInLine;
		}

		result["line"] = lineFor;
		result["inlinePosition"] = gameAreaPlacePosition;

		return result;
	}
	public void ChangeBubble(GameObject go) {
	}
	
	/// <summary>
	/// BASE yields a BubbleStandart, specs above BASE a BubbleSpecial, anything else null.
	/// </summary>
	public BubbleController CreateNewBubble(int i, BubbleInfo data) {
		if(data.bubbleSpecial == BubbleSpec.BASE) {
			return new BubbleStandart(i, data);
		} else if(data.bubbleSpecial > BubbleSpec.BASE) {
			return new BubbleSpecial(i, data);
		} 
		
		return null;
	}
	
	public void FreeBubble() {
		FreeBubble(index);
	}
	
	/// <summary>
	/// Counts a freed bubble and marks its cell empty before touching the object. If a controller
	/// is registered, its object gets a BubbleFreeManager, is flagged killed and scores 100; the
	/// controller stays in bubblesArray.
	/// </summary>
	public static void FreeBubble(int index) {
		GVars.AddToLevelStats("freeBubbles", 1);
		
		GameObject BubbleGO = null;

		BubbleInfo tmp = new BubbleInfo();
		tmp.bubbleSpecial = BubbleSpec.NONE;
		GameAreaPlay.Instance.bubblesData[index] = tmp;

		if(GameAreaPlay.Instance.bubblesArray.ContainsKey(index)) {
			BubbleGO = GameAreaPlay.Instance.bubblesArray[index].bubbleGO.gameObject;
			if (BubbleGO != null) {
				BubbleFreeManager bubbleFreeManager = BubbleGO.AddComponent<BubbleFreeManager>();
				//устанавливаем слой, чтобы убрать коллайдер и возможные ложные клики
				BubbleGO.transform.gameObject.layer = 0;
				BubbleManager bubbleManager = BubbleGO.GetComponent<BubbleManager>();
				bubbleManager.bubbleController.killed = true;
				bubbleFreeManager.Init(bubbleManager, null);
				bubbleManager.BubbleScore = 100;
			}
		}
	}

	public Dictionary<int, int> GetAllowedFreeNearIndexes() {
		return GetAllowedFreeNearIndexes(index);
	}
	/// <summary>
	/// Maps offset to absolute index for each neighbour IsIndexFreeAndAllowed accepts: index at
	/// least 1 and cell absent or NONE.
	/// </summary>
	public Dictionary<int, int> GetAllowedFreeNearIndexes(int index) {
		int[] near = GetAllowedNearIndexes(index);
		Dictionary<int, int> result = new Dictionary<int, int>();
		for(int i = 0; i < near.Length; i++) {
			if(IsIndexFreeAndAllowed(index + near[i])) {
				result[near[i]] = index + near[i];
			}
		}
		
		return result;
	}
	private static Dictionary<int, int> GetAllowedFreeFirstlineIndexes() {
		Dictionary<int, int> result = new Dictionary<int, int>();

		for(int i = 1; i <= GBB.gameAreaWidth;i ++) {
			if(IsIndexFreeAndAllowed(i)) {
				result[i] = i;
			}
		}
		return result;
	}
	public int[] GetAllowedNearIndexes() {
		return GetAllowedNearIndexes(index);
	}
	/// <summary>
	/// Both row kinds use −W, −W + 1, W − 1 and W for rows above and below, because a short row has
	/// one cell fewer. Full-row ends keep one diagonal above, one below and one side cell;
	/// short-row ends keep all four diagonals and one side. Example with W = 10: short 11 gives 1,
	/// 2, 20, 21, 12; full 20 gives 11, 21, 30. Offsets landing below 1 are filtered by callers.
	/// </summary>
	public static int[] GetAllowedNearIndexes(int index) {
		Dictionary<string, int> curPosition = GetIndexPosition(index);
		
		int[] near = new int[1];
		if(curPosition["isLineSmall"] == 1) {
			near = new int[4];
			if(curPosition["inlinePosition"] == 1) {
				near = new int[5];
				near[4] = 1;
			}
			if(curPosition["inlinePosition"] == GBB.gameAreaWidth - 1) {
				near = new int[5];
				near[4] = -1;
			}
			if(curPosition["inlinePosition"] > 1 && curPosition["inlinePosition"] < GBB.gameAreaWidth - 1) {
				near = new int[6];
				near[4] = -1;
				near[5] = 1;
			}
			near[0] = -GBB.gameAreaWidth;
			near[1] = -GBB.gameAreaWidth + 1;
			near[2] = GBB.gameAreaWidth - 1;
			near[3] = GBB.gameAreaWidth;
		} else {
			if(curPosition["inlinePosition"] == 1) {
				near = new int[3];
				near[0] = -GBB.gameAreaWidth + 1;
				near[1] = 1;
				near[2] = GBB.gameAreaWidth;
			} 
			if(curPosition["inlinePosition"] == GBB.gameAreaWidth) {
				near = new int[3];
				near[0] = -GBB.gameAreaWidth;
				near[1] = -1;
				near[2] = GBB.gameAreaWidth - 1;
			}
			if(curPosition["inlinePosition"] > 1 && curPosition["inlinePosition"] < GBB.gameAreaWidth) {
				near = new int[6];
				near[0] = -GBB.gameAreaWidth;
				near[1] = -GBB.gameAreaWidth + 1;
				near[2] = GBB.gameAreaWidth - 1;
				near[3] = GBB.gameAreaWidth;
				near[4] = -1;
				near[5] = 1;
			}
		}
		
		return near;
	}
	
	public Dictionary<int, Vector3> GetAllowedFreeNearCoordinates() {
		return GetAllowedFreeNearCoordinates(index);
	}
	
	public Dictionary<int, Vector3> GetAllowedFreeNearCoordinates(int index) {
		Dictionary<int, Vector3> result = new Dictionary<int, Vector3>();
		Dictionary<int, int> ids = GetAllowedFreeNearIndexes(index);
		
		foreach(KeyValuePair<int, int> idsData in ids) {
			result[idsData.Key] = GetIndexCoordinate(idsData.Value);
		}
		
		return result;
	}
	public static Dictionary<int, Vector3> GetAllowedFreeFirstlineCoordinates() {
		Dictionary<int, Vector3> result = new Dictionary<int, Vector3>();
		Dictionary<int, int> ids = GetAllowedFreeFirstlineIndexes();
		
		foreach(KeyValuePair<int, int> idsData in ids) {
			result[idsData.Key] = GetIndexCoordinate(idsData.Value);
		}
		
		return result;
	}
	public Dictionary<int, BubbleInfo> GetNeighbors() {
		return GetNeighbors(index);
	}

	public static Dictionary<int, BubbleInfo> GetNeighbors(int index) {
		return GetNeighbors(GameAreaPlay.Instance.bubblesData, index);
	}

	/// <summary>
	/// Reads the given data, so a copy of the board can be searched; keys are absolute indexes, and
	/// missing or NONE cells are skipped.
	/// </summary>
	public static Dictionary<int, BubbleInfo> GetNeighbors(Dictionary<int, BubbleInfo> bubblesData, int index) {
		//ключ - индекс, данные
		Dictionary<int, BubbleInfo> neighbors = new Dictionary<int, BubbleInfo>();
		int[] toAdd = GetAllowedNearIndexes(index);
		
		for(int i = 0; i < toAdd.Length; i ++) {
			if(bubblesData.ContainsKey(index + toAdd[i]) && bubblesData[index + toAdd[i]].bubbleSpecial != BubbleSpec.NONE) {
				neighbors[index + toAdd[i]] = bubblesData[index + toAdd[i]];
			}
		}
		
		return neighbors;
	}

	public Hashtable GetColorGroups() {
		return GetColorGroups(index);
	}

	/// <summary>
	/// Flood-fills from index once per colour: a rainbow bubble searches every GBB.COLORS entry
	/// from itself with minimum 1, others only their own colour with 2. A group, start included, is
	/// kept only when larger than the minimum, so a normal bubble needs three and a rainbow two.
	/// Both result maps are keyed by colour.
	/// </summary>
	public Hashtable GetColorGroups(int index) {
		Dictionary<int, int[]> colorsGroups = new Dictionary<int, int[]>();
		Dictionary<int, int[]> groupsNeighbors = new Dictionary<int, int[]>();
		
		Dictionary<int, int> closestInColors = new Dictionary<int, int>();
		
		Queue toCheckInGroup = new Queue();
		Dictionary<int, BubbleInfo> neighbors = null;
		ArrayList group = null;
		ArrayList groupNeighborsTmp = null;
		ArrayList groupNeighbors = null;
		
		int groupMinimum = 2;
		BubbleInfo curInfo = GameAreaPlay.Instance.bubblesData[index];
		//радужный
		if(curInfo.bubbleSpecial == BubbleSpec.RAINBOW) {
			groupMinimum = 1;
			for(int i = 0; i < GBB.COLORS.Length; i++) {
				closestInColors[GBB.COLORS[i]] = index; 
			}
		} 
		else {
			closestInColors[curInfo.color] = index;
		}
		//пробегаем по доступным цветам
		foreach (KeyValuePair<int, int> colors in closestInColors) {
			toCheckInGroup = new Queue();
			BubbleColorPlace toCheck;
			
			toCheck.Index = colors.Value;
			toCheck.Color = colors.Key;
			
			toCheckInGroup.Enqueue(toCheck);
			group = new ArrayList();
			group.Add(toCheck.Index);
			groupNeighborsTmp = new ArrayList();
			groupNeighbors = new ArrayList();
			
			do {
				BubbleColorPlace next;
				BubbleColorPlace first = (BubbleColorPlace)toCheckInGroup.Dequeue();
				
				neighbors = GetNeighbors(first.Index);
				
				if(neighbors.Count > 0) {
					foreach(KeyValuePair<int, BubbleInfo> neighborsData in neighbors) {
						// Same-coloured cells already in group fall to the border list too; the
						// filtering pass below drops them.
						if (neighborsData.Value.color == first.Color && !group.Contains(neighborsData.Key)) {
							//не заковываем бабл со сложными статусами в группу
							if(neighborsData.Value.bubbleSpecial == BubbleSpec.FREEZ || neighborsData.Value.bubbleSpecial == BubbleSpec.STONE || neighborsData.Value.bubbleState == BubbleState.link) {
								// Frozen or linked bubbles of the colour become border cells
								// without spreading the search; stone ones are left out entirely.
								if(neighborsData.Value.bubbleSpecial != BubbleSpec.STONE && !groupNeighborsTmp.Contains(neighborsData.Key))
									groupNeighborsTmp.Add(neighborsData.Key);
							} else {
								group.Add(neighborsData.Key);
								
								next.Index = neighborsData.Key;
								next.Color = first.Color;
								toCheckInGroup.Enqueue(next);
							}
						}
						else if(!groupNeighborsTmp.Contains(neighborsData.Key)) {
							//соседи бабла (во всех случаях, вне зависимости от группы)
							groupNeighborsTmp.Add(neighborsData.Key);
						}
					}
					
				}
			} while (toCheckInGroup.Count > 0);
			
			//помещаем в группу, если там больше графа, чтобы исключить одиночные бабблы
			if(group.Count > groupMinimum) {
				colorsGroups[toCheck.Color] = (int[]) group.ToArray(typeof(int));
			}
			//возможны одиночки, которые лучше убрать из fireDamage
			foreach(int id in groupNeighborsTmp) {
				if(!group.Contains(id)) {
					groupNeighbors.Add(id);
				}
			}
			
			// Borders are stored only when more than one remains; for an undersized group they
			// become every occupied neighbour of the start, any colour.
			if(groupNeighbors.Count > 1) {
				//одиночки отсутствуют, если они есть, забиваем в общий массив
				if(group.Count > groupMinimum) {
					groupsNeighbors[toCheck.Color] = (int[]) groupNeighbors.ToArray(typeof(int));
				} else {
					//если цветная группа одиночка, получаем все его соседние
					neighbors = GetNeighbors(toCheck.Index);
					groupNeighbors = new ArrayList();
					foreach(KeyValuePair<int, BubbleInfo> neighborsData in neighbors) {
						groupNeighbors.Add(neighborsData.Key);
					}
					
					groupsNeighbors[toCheck.Color] = (int[]) groupNeighbors.ToArray(typeof(int));
				}
			}
		}
		
		Hashtable result = new Hashtable();
		result["colorGroups"] = colorsGroups;
		result["groupsNeighbors"] = groupsNeighbors;
		return result;
	}
	
	public static Dictionary<string, int[]> GetLinkedGroup(int index, BubbleSpec spec) {
		return GetLinkedGroup(GameAreaPlay.Instance.bubblesData, index, spec);
	}
	
	/// <summary>
	/// Collects cells of spec connected to index, spreading through each member, plus other
	/// occupied cells touching the start or a member. The start never joins group, and if it has
	/// spec it stays out of the border list too. A single-cell group is kept; both arrays stay
	/// empty when nothing qualifies.
	/// </summary>
	public static Dictionary<string, int[]> GetLinkedGroup(Dictionary<int, BubbleInfo> bubblesData, int index, BubbleSpec spec) {
		int[] group = new int[0];
		int[] groupNeighbors = new int[0];

		Queue toCheckInGroup = new Queue();
		Dictionary<int, BubbleInfo> neighbors = null;
		ArrayList groupList = new ArrayList();
		ArrayList groupNeighborsTmp = new ArrayList();
		ArrayList groupNeighborsList = new ArrayList();
		
		toCheckInGroup.Enqueue(index);
		
		do
		{
			int first = (int)toCheckInGroup.Dequeue();
			neighbors = GetNeighbors(bubblesData, first);
			
			if(neighbors.Count > 0) {
				foreach(KeyValuePair<int, BubbleInfo> neighborsData in neighbors) {
					if (!groupList.Contains(neighborsData.Key) && neighborsData.Value.bubbleSpecial == spec) {
						if(neighborsData.Key != index) {
							groupList.Add(neighborsData.Key);
							toCheckInGroup.Enqueue(neighborsData.Key);
						}
					}
					else if(!groupNeighborsTmp.Contains(neighborsData.Key)) {
						//соседи бабла (во всех случаях, вне зависимости от группы)
						groupNeighborsTmp.Add(neighborsData.Key);
					}
				}
			}
			
		} while (toCheckInGroup.Count > 0);
		
		//бомбы присоединяем в любом случае, в том числе и одиночек
		if(groupList.Count > 0) {
			group = (int[]) groupList.ToArray(typeof(int));
		}
		//одиночки нам не нужны
		foreach(int id in groupNeighborsTmp) {
			if(!groupList.Contains(id)) {
				groupNeighborsList.Add(id);
			}
		}
		
		//одиночки отсутствуют
		if(groupNeighborsList.Count > 0) {
			groupNeighbors = (int[]) groupNeighborsList.ToArray(typeof(int));
		}
		
		Dictionary<string, int[]> result = new Dictionary<string, int[]>();
		result["group"] = group;
		result["groupNeighbors"] = groupNeighbors;
		
		return result;
	}
	
	//координаты
	private Vector3 GetCoordinate() {
		return GetIndexCoordinate(index);
	}
	
	private Vector3 GetCoordinate(Vector3 startPosition) {
		return GetIndexCoordinate(index, startPosition);
	}
	public static Vector3 GetIndexCoordinate(int index) {
		return GetIndexCoordinate(index, new Vector3(0, 0, 0));
	}
	/// <summary>
	/// x = (position − 1) · bubbleSize + bubbleSize / 2, plus half a bubble in short rows; y = line
	/// · bubbleSize · bubbleHeight + bubbleSize / 2. Example: short position 1 gives x =
	/// bubbleSize.
	/// </summary>
	private static Vector3 GetIndexCoordinate(int index, Vector3 startPosition) {
		Vector3 result = startPosition;
		
		Dictionary<string, int> positionData = GetIndexPosition(index);
		
		//отступ для второй строки (нечетные)
		float evenLineOffset = 0;
		if(positionData["isLineSmall"] == 1) {
			evenLineOffset = GBB.bubbleSize / 2f;
		}
		
		result.x += (positionData["inlinePosition"] - 1) * GBB.bubbleSize + GBB.bubbleSize / 2f + evenLineOffset;
		
		result.y += positionData["line"] * GBB.bubbleSize * GBB.bubbleHeight + GBB.bubbleSize / 2f;
		
		return result;
	}
	
	//данные в бабле
	private static bool IsIndexFreeAndAllowed(int index) {
		//минимум
		if(index < 1) {
			return false;
		}
		//нет эл-нта
		if(!GameAreaPlay.Instance.bubblesData.ContainsKey(index)) {
			return true;
		}
		//эл-нт есть, у него нет бабла
		if(GameAreaPlay.Instance.bubblesData[index].bubbleSpecial == BubbleSpec.NONE) {
			return true;
		}
		
		return false;
	}
	
	public static bool IsBubblesEqual(BubbleInfo one, BubbleInfo two) {
		if(one.counter != two.counter || one.color != two.color || one.bubbleSpecial != two.bubbleSpecial) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Without onlyColor, returns false only when counter, colour and spec all differ, so one
	/// matching field is enough.
	/// </summary>
	public static bool IsDataInBubble(BubbleInfo one, BubbleInfo two, bool onlyColor = false) {
		if(onlyColor) {
			return one.color == two.color;
		}

		if(one.counter != two.counter && one.color != two.color && one.bubbleSpecial != two.bubbleSpecial) {
			return false;
		}
		return true;
	}
}
