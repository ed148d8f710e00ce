/*
 * Lazily created singleton that fills ten scene slots with bonus objects of types 1 to 3, cloned
 * from scene templates. Init must run before use each level: it looks up templates and slots, sets
 * the per-type caps and hooks DestroyBonuses to level finish, which wipes bonuses and caps alike.
 * While a slot is empty, AddBonus places a type-1 bonus there; once every slot is filled, it tries
 * to upgrade an existing bonus instead. RemoveBonus takes away the highest-typed bonuses, but with
 * the magic wand amulet up to two protected slots fall back to type 1 instead of being emptied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BonusesObjectsController : MonoBehaviour {
	private static BonusesObjectsController instance;

	public Dictionary<int, GameObject> bonusObjects = new Dictionary<int, GameObject>();
	public Dictionary<int, GameObject> bonusContainers = new Dictionary<int, GameObject>();

	/// <summary>
	/// Live bonus per occupied slot number; a missing key means an empty slot, which
	/// ChooseFreePlace and HasFreeBonusPlace rely on.
	/// </summary>
	public Dictionary<int, GameObject> currentBonuses = new Dictionary<int, GameObject>();
	public List<int> protectedBonuses = new List<int>();

	/// <summary>
	/// Cap per type, checked only when upgrading into that type; set in Init and emptied by
	/// DestroyBonuses.
	/// </summary>
	private Dictionary<int, int> typesMax = new Dictionary<int, int>();
	/// <summary>
	/// Cached count per type, rebuilt by GetTypesCount whenever it is empty; UpdateBonus empties it
	/// to force a recount.
	/// </summary>
	private Dictionary<int, int> typesCount = new Dictionary<int, int>();
	public bool hasBonusesProtectionAmulet;
	public bool hasMagicWandAmulet;

	private BonusesObjectsController() {
	}
	/// <summary>
	/// Unity's == null also holds for a destroyed object, so a new host GameObject and component
	/// are made if the previous one was destroyed.
	/// </summary>
	public static BonusesObjectsController Instance {
		get {
			if (instance == null) {
				GameObject myGameObject = new GameObject();
				instance = myGameObject.AddComponent<BonusesObjectsController>();
				myGameObject.name = "BonusesObjectsSingleton";
			}
			return instance;
		}
	}

	private bool init = false;
	public void Init() {
		typesMax[1] = 1; 
		typesMax[2] = 2;
		typesMax[3] = 3;

		if(init==false) {
			bonusObjects[1] = GameObject.Find("GameBoard/BonusObjects/01");
			bonusObjects[2] = GameObject.Find("GameBoard/BonusObjects/02");
			bonusObjects[3] = GameObject.Find("GameBoard/BonusObjects/03");

			bonusContainers[1] = GameObject.Find("Bonuses/Bonus1");
			bonusContainers[2] = GameObject.Find("Bonuses/Bonus2");
			bonusContainers[3] = GameObject.Find("Bonuses/Bonus3");
			bonusContainers[4] = GameObject.Find("Bonuses/Bonus4");
			bonusContainers[5] = GameObject.Find("Bonuses/Bonus5");
			bonusContainers[6] = GameObject.Find("Bonuses/Bonus6");
			bonusContainers[7] = GameObject.Find("Bonuses/Bonus7");
			bonusContainers[8] = GameObject.Find("Bonuses/Bonus8");
			bonusContainers[9] = GameObject.Find("Bonuses/Bonus9");
			bonusContainers[10] = GameObject.Find("Bonuses/Bonus10");
		}

		// After the lookups, which the two wand bonuses are made from and placed in.
		if(hasMagicWandAmulet) {
			CreateBonus(1);
			CreateBonus(1);
		}

		FieldEvents.FinishLevel += DestroyBonuses;
	}
	/// <summary>
	/// Destroys every live bonus, then clears the slot map; protection and both type tables become
	/// empty, so Init must set the caps again before the next upgrade.
	/// </summary>
	public void DestroyBonuses() {
		protectedBonuses = new List<int>();
		typesMax = new Dictionary<int, int>();
		typesCount = new Dictionary<int, int>();
		foreach (KeyValuePair<int, GameObject> pair in currentBonuses){
	        Destroy (pair.Value);
	    }
	    currentBonuses.Clear();
	}
	public void AddBonus(int bubbles) {
		if(HasFreeBonusPlace()) {
			SpawnBonus(bubbles);
		} else {
			UpdateBonus(bubbles);
		}
	}
	/// <summary>
	/// Counts a bad shot, then removes the two highest-typed bonuses, or only one when the
	/// protection amulet is held.
	/// </summary>
	public void RemoveBonus() {
		GVars.AddToLevelStats("badShots", 1);
		
		int cnt = 2;
		if(hasBonusesProtectionAmulet == true) {
			cnt--;
		}

		RemoveBonuses(cnt);
	}

	public void ApplyHelpBooster() {
		for(int i = 0;i < BoosterAddBonus.COUNT_BEE;i ++) {
			CreateBonus(2);
		}
	}

	private bool HasFreeBonusPlace() {
		// CreateBonus reads bonusContainers[place] before storing the bonus, so every key here is
		// a slot and a smaller count means one is empty.
		if(bonusContainers.Count > currentBonuses.Count) {
			return true;
		}
		return false;
	}
	private void SpawnBonus(int bubbles) {
		Dictionary<int, float> chances = new Dictionary<int, float>();

		chances[1] = -20f / 3f * bubbles + 90f;
		chances[2] = 25f / 6f * bubbles + 10f;
		chances[3] = 25f / 12f * bubbles;

		float multiple = 100f / (chances[1] + chances[2] + chances[3]);
		chances[1] *= multiple;
		chances[2] *= multiple;
		chances[3] *= multiple;

		int type = 1;

		CreateBonus(type);
	}
	private void UpdateBonus(int bubbles) {
		typesCount = new Dictionary<int, int>();

		bool updated = false;
		int exists = 0;
		int[] types = {2};
		int type = 1;
		// Slots start at 1, so 0 means no bonus of that type exists. A random type-1 bonus is
		// tried for type 2 while fewer than two type-2 bonuses exist.
		if((exists = GetTypePosition(type)) > 0 && IsTypesNotMax(types)) {
			updated = UpdateBonusOnPosition(exists, type, types, bubbles);
		}
		types = new int[]{3};
		type = 2;
		// UpdateBonusOnPosition returns true even when its roll picks nothing, so the type 2 to
		// type 3 attempt runs only if the first was skipped.
		if(updated == false) {
			if((exists = GetTypePosition(type)) > 0 && IsTypesNotMax(types)) {
				updated = UpdateBonusOnPosition(exists, type, types, bubbles);
			}
		}
	}
	/// <summary>
	/// Returns a uniformly chosen slot holding the type, or 0 when none does.
	/// </summary>
	private int GetTypePosition(int type) {
		ArrayList positions = new ArrayList();

		foreach (KeyValuePair<int, GameObject> pair in currentBonuses){
			BonusObjectManager bonusObject = pair.Value.GetComponent<BonusObjectManager>();
			if(bonusObject.type == type) {
				positions.Add(pair.Key);
			}
		}

		if(positions.Count == 0) {
			return 0;
		} else if(positions.Count == 1) {
			return (int)positions[0];
		} else {
			return (int)positions[Random.Range(0, positions.Count)];
		}
	}
	private bool IsTypeFree(int type) {
		if(typesCount.Count == 0) {
			GetTypesCount();
		}
		if(typesCount[type] < typesMax[type]) {
			return true;
		}
		return false;
	}
	private bool IsTypesNotMax(int[] types) {
		if(typesCount.Count == 0) {
			GetTypesCount();
		}
		bool typesNotMax = false;
		for(int i = 0;i < types.Length;i ++) {
			if(typesCount[types[i]] < typesMax[types[i]]) {
				typesNotMax = true;
				break;
			}
		}

		return typesNotMax;
	}
	/// <summary>
	/// Zeroes counts for types 1 to typesMax.Count, then tallies each live bonus by its type.
	/// </summary>
	private void GetTypesCount() {
		for(int i = 1; i <= typesMax.Count; i++) {
			typesCount[i] = 0;
		}

		foreach (KeyValuePair<int, GameObject> pair in currentBonuses){
			BonusObjectManager bonusObject = pair.Value.GetComponent<BonusObjectManager>();
			typesCount[bonusObject.type]++;
		}
	}
	/// <summary>
	/// Weights keyed "from_to" depend on bubbles; only target types still under their cap are kept,
	/// scaled to sum to 100, and one is picked by roll and swapped into the same slot. Example:
	/// type 2 with types {3} and bubbles 10 gives weight 50, scaled to 100, so any roll selects
	/// type 3.
	/// </summary>
	private bool UpdateBonusOnPosition(int position, int type, int[] types, int bubbles) {
		Dictionary<string, float> rates = new Dictionary<string, float>();
		rates["1_2"] = 100f - 3 * bubbles;
		rates["1_3"] = 2 * bubbles;
		rates["2_3"] = 3 * bubbles + 20f;
		rates["2_4"] = 2 * bubbles;
		rates["2_5"] = 2 * bubbles - 10f;
		rates["2_6"] = 2 * bubbles - 20f;
		rates["3_4"] = 2 * bubbles;
		rates["3_5"] = 2 * bubbles - 10f;
		rates["3_6"] = 2 * bubbles - 20f;

		Dictionary<int, float> ratesCur = new Dictionary<int, float>();
		for(int i = 0; i < types.Length; i++) {
			ratesCur[types[i]] = rates[type + "_" + types[i]];
		}

		Dictionary<int, float> freeRatesCur = new Dictionary<int, float>();
		float summ = 0;
		foreach(KeyValuePair<int, float> pair in ratesCur) {
			if(IsTypeFree(pair.Key)) {
				freeRatesCur[pair.Key] = pair.Value;
				summ += pair.Value;
			}
		}

		float multiple = 100f / summ;
		Dictionary<int, float> onePointRates = new Dictionary<int, float>();
		foreach(KeyValuePair<int, float> pair in freeRatesCur) {
			onePointRates[pair.Key] = pair.Value * multiple;
		}

		int selected = 0;
		// Unity's float Random.Range includes both ends; the roll is matched against consecutive
		// ranges of the scaled weights, and selected stays 0 if none match.
		float selectRate = Random.Range(1f, 100f);
		float lowPoint = 0;
		foreach(KeyValuePair<int, float> pair in onePointRates) {
			if(selectRate >= lowPoint && selectRate <= (lowPoint + pair.Value)) {
				selected = pair.Key;
				break;
			}
			lowPoint += pair.Value;
		}

		if(selected > 0) {
			//level change
			DestroyBonus(currentBonuses[position]);
			// CreateBonus overwrites the slot's currentBonuses entry, so no removal is needed
			// after DestroyBonus.
			CreateBonus(selected, position);
		}

		return true;
	}
	private void CreateBonus(int type) {
		CreateBonus(type, ChooseFreePlace());
	}
	/// <summary>
	/// Clones the type template into the slot container at its local origin, plays the appear
	/// animation just in front of it, tags the clone with type and slot, and records it in
	/// currentBonuses. With the wand amulet, slots join the protected list until it holds two, so
	/// with an empty list the two bonuses Init creates become protected.
	/// </summary>
	public void CreateBonus(int type, int place) {
		GameObject bonusGO = Instantiate(bonusObjects[type]);
		bonusGO.transform.parent = bonusContainers[place].transform;
		AnimationManager.ShowAnimation(AnimationType.SHOW_BONUS, bonusContainers[place].transform.position + new Vector3(0, 0, -0.1f));
		bonusGO.transform.localPosition = new Vector3(0, 0, 0);
		bonusGO.SetActive(true);

		BonusObjectManager bonusObjectManager = bonusGO.AddComponent<BonusObjectManager>();
		bonusObjectManager.type = type;
		bonusObjectManager.place = place;

		currentBonuses[place] = bonusGO;
		if(hasMagicWandAmulet == true && protectedBonuses.Count < 2) {
			protectedBonuses.Add(place);
		}
	}
	/// <summary>
	/// Only animates and destroys the object; callers must replace or remove its currentBonuses
	/// entry.
	/// </summary>
	public void DestroyBonus(GameObject bonusGO) {
		AnimationManager.ShowAnimation(AnimationType.SHOW_BONUS, bonusGO.transform.position + new Vector3(0, 0, -0.1f));
		Destroy(bonusGO);
	}
	/// <summary>
	/// Picks a random empty slot. With none free the array is empty and indexing it throws, so a
	/// free slot is required.
	/// </summary>
	private int ChooseFreePlace() {
		ArrayList freePlaces = new ArrayList();
		//выбор места для добавления
		foreach (KeyValuePair<int, GameObject> pair in bonusContainers){
			if(currentBonuses.ContainsKey(pair.Key) == false) {
				freePlaces.Add(pair.Key);
			}
		}

		int[] freeCells = (int[])freePlaces.ToArray(typeof(int));

		return freeCells[Random.Range(0, freeCells.Length)];
	}
	private void RemoveBonuses(int cnt) {
		int[] bonusPlaces = GetMaxBonusesPlaces(cnt);
		if(bonusPlaces.Length > 0) {
			for(int i = 0;i < bonusPlaces.Length;i ++) {
				RemoveBonusAtPlace(bonusPlaces[i]);
			}
		}
	}
	/// <summary>
	/// A protected slot under the wand amulet is never emptied: a bonus above type 1 is swapped for
	/// a fresh type 1 in place, and a type-1 bonus stays. Other occupied slots lose both object and
	/// entry; an empty unprotected slot is ignored.
	/// </summary>
	public void RemoveBonusAtPlace(int place) {
		//дополнительный амулет на счастливый медальон
		if(hasMagicWandAmulet == true && protectedBonuses.Contains(place)) {
			BonusObjectManager bonusObject = currentBonuses[place].GetComponent<BonusObjectManager>();
			if(bonusObject != null && bonusObject.type > 1) {
				DestroyBonus(currentBonuses[place]);
				CreateBonus(1, place);
			}
		}
		else if(currentBonuses.ContainsKey(place)) {
			DestroyBonus(currentBonuses[place]);
			currentBonuses.Remove(place);
		}
	}
	/// <summary>
	/// Finds the highest-typed bonus and, when cnt exceeds 1, the highest among the rest; strict
	/// comparisons let the first enumerated win ties. Example: slots 2:type 1, 5:type 3, 7:type 3
	/// with cnt 2 give {5, 7}. Returns one slot when no second exists and an empty array with no
	/// bonuses.
	/// </summary>
	private int[] GetMaxBonusesPlaces(int cnt) {
		int[] bonuses = new int[cnt];
		
		//1 шт
		int typeFirst = 0;
		int placeFirst = 0;
		//2 шт
		int typeSecond = 0;
		int placeSecond = 0;
		
		foreach(KeyValuePair<int, GameObject> pair in currentBonuses) {
			BonusObjectManager bonusObject = pair.Value.GetComponent<BonusObjectManager>();
			
			if(bonusObject.type > typeFirst) {
				typeFirst = bonusObject.type;
				placeFirst = pair.Key;
			}
		}

		if(placeFirst > 0) {
			if(cnt > 1) {
				foreach(KeyValuePair<int, GameObject> pair in currentBonuses) {
					BonusObjectManager bonusObject = pair.Value.GetComponent<BonusObjectManager>();
					
					if(bonusObject.type > typeSecond && pair.Key != placeFirst) {
						typeSecond = bonusObject.type;
						placeSecond = pair.Key;
					}
				}
			}
			if(placeSecond > 0) {
				bonuses[0] = placeFirst;
				bonuses[1] = placeSecond;
			}
			else {
				bonuses = new int[1];
				bonuses[0] = placeFirst;
			}
		}
		else {
			return new int[0];
		}
		
		return bonuses;
	}
}
