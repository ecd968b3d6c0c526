using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drops fruit from the air into free slots spread over its range, one every interval while it is
/// dispensing, up to count at a time. Its fruit only move while it is active.
/// </summary>
public class Dispenser : MonoBehaviour
{
	public enum OwnerType
	{
		Player,
		AI
	}

	[HideInInspector]
	public GameObject owner;
	[HideInInspector]
	public OwnerType ownerType;
	[HideInInspector]
	public DataLevelDispenser data;
	[HideInInspector]
	public GroundRange ground;
	[HideInInspector]
	public bool dispensing = true;
	[HideInInspector]
	public bool active;

	private List<FruitController> fruit = new List<FruitController>();
	private bool[] slots;
	private float time;

	public static Dispenser Create()
	{
		return new GameObject("Dispenser").AddComponent<Dispenser>();
	}

	public void Init(GameObject pOwner, DataLevelDispenser pData)
	{
		owner = pOwner;
		data = pData;
		ownerType = pOwner.GetComponent<AI>() != null ? OwnerType.AI : OwnerType.Player;

		// One slot every spacing across the range, for example range -2..2 with spacing 1 gives 5.
		slots = new bool[Mathf.FloorToInt(data.range.distance / data.spacing) + 1];
	}

	//////////////////////////////////////////////
	//	Update
	//////////////////////////////////////////////

	private void Update()
	{
		if (active && dispensing)
		{
			time -= Time.deltaTime;

			if (time <= 0)
			{
				time = data.interval.Random();
				Spawn();
			}
		}
	}

	private void Spawn()
	{
		List<int> free = new List<int>();
		for (int i = 0; i < slots.Length; i++)
		{
			if (!slots[i]) free.Add(i);
		}

		if (fruit.Count >= data.count || free.Count == 0)
			return;

		int slot = free[Random.Range(0, free.Count)];
		float x = data.range.min + slot * data.spacing;

		FruitController f = GameGlobal.fruit.Create(Pick());
		f.transform.parent = transform;
		f.transform.position = new Vector3(x, ground.GetHeight(x) + data.fallHeight, data.depth);
		f.slotIndex = slot;
		f.Init(this);

		slots[slot] = true;
		fruit.Add(f);
	}

	/// <summary>
	/// Picks a fruit by the probabilities of the level's list.
	/// </summary>
	private Fruit Pick()
	{
		float total = 0;
		for (int i = 0; i < data.fruit.Length; i++) total += data.fruit[i].probability;

		float roll = Random.value * total;
		for (int i = 0; i < data.fruit.Length; i++)
		{
			roll -= data.fruit[i].probability;
			if (roll <= 0) return data.fruit[i].fruit;
		}
		return data.fruit[data.fruit.Length - 1].fruit;
	}

	//////////////////////////////////////////////
	//	Control
	//////////////////////////////////////////////

	/// <summary>
	/// Also dispenses again: the tutorial pauses dispensing on its swipe step and resumes it here.
	/// </summary>
	public void Begin()
	{
		if (ground == null)
			ground = new GroundRange(data.range, data.depth, GlobalReference.data.levels.level.groundHeight, slots.Length, GameGlobal.environment.container.ground);

		dispensing = true;
		active = true;
	}

	public void Halt()
	{
		active = false;
	}

	public void Clear()
	{
		foreach (FruitController f in fruit.ToArray())
		{
			if (f) Destroy(f.gameObject);
		}
		fruit.Clear();

		for (int i = 0; i < slots.Length; i++) slots[i] = false;
	}

	public void Dispose()
	{
		Clear();
		Destroy(gameObject);
	}

	//////////////////////////////////////////////
	//	Fruit
	//////////////////////////////////////////////

	public FruitController[] GetReady()
	{
		return fruit.FindAll(f => f && f.IsFruitReadyToPickUp()).ToArray();
	}

	public void Remove(FruitController pFruit)
	{
		if (pFruit.slotIndex >= 0) Slots_Remove(pFruit.slotIndex);
		fruit.Remove(pFruit);
	}

	public void Slots_Remove(int pSlot)
	{
		slots[pSlot] = false;
	}
}
