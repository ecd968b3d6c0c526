// Stands in for Path-o-logical's PoolManager: Pools[name] is made on first use; Despawn deactivates the object.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static readonly PoolTable Pools = new PoolTable();

	public class PoolTable
	{
		readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

		public Pool this[string pName]
		{
			get
			{
				Pool pool;
				if (!pools.TryGetValue(pName, out pool))
					pools[pName] = pool = new Pool();
				return pool;
			}
		}
	}

	public class Pool
	{
		public void Despawn(Transform pInstance)
		{
			pInstance.gameObject.SetActive(false);
		}
	}
}
