/*
 * Registers itself as GameGlobal.fruit and preloads one prefab per distinct fruit type from the
 * player's and every AI's dispenser lists. Create instantiates a copy and returns its
 * FruitController.
 */
using System.Collections.Generic;
using UnityEngine;

public class FruitManager : MonoBehaviour {
	private const string FRUIT_PATH = "Fruit/";

	public Dictionary<Fruit, GameObject> fruit = new Dictionary<Fruit, GameObject>();

	private void Awake () {
		GameGlobal.fruit = this;

		Init();
	}

	private void Init() {
		AddToStack(GlobalReference.data.levels.level.player.dispenser.fruit);

		for (int i = 0; i < GlobalReference.data.levels.level.ai.Length; i++) {
			AddToStack(GlobalReference.data.levels.level.ai[i].dispenser.fruit);
		}
	}

	private void AddToStack(DataLevelFruit[] aFruit) {
		for (int i = 0; i < aFruit.Length; i++) {
			if (fruit.ContainsKey(aFruit[i].fruit) == false) {
				// Prefabs are loaded from Resources under "Fruit/" plus the enum name; a type
				// listed twice is loaded once.
				fruit.Add(aFruit[i].fruit, Resources.Load(FRUIT_PATH + aFruit[i].fruit.ToString()) as GameObject);
			}
		}
	}

	public FruitController Create(Fruit pFruit) {
		// A fruit type not preloaded throws KeyNotFoundException.
		return Instantiate(fruit[pFruit]).GetComponent<FruitController>();
	}
}
