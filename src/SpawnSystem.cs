using UnityEngine;

/// <summary>
/// Pools of scene-supplied effect prefabs, by index: 0 damage text, 1 ground explosion, 2 respawn
/// light, 3 spawn smoke, 4 pick-up poof. GetNextObject hands out the pool's next object (round
/// robin, the oldest is reused), activated.
/// </summary>
public class SpawnSystem : MonoBehaviour
{
	private static SpawnSystem _instance;

	public GameObject[] prefabs;
	public int[] poolSizes; // per prefab

	private GameObject[][] _pools;
	private int[] _next;

	void Awake()
	{
		_instance = this;
		_pools = new GameObject[prefabs.Length][];
		_next = new int[prefabs.Length];
		for (int i = 0; i < prefabs.Length; i++)
		{
			_pools[i] = new GameObject[poolSizes[i]];
			for (int j = 0; j < poolSizes[i]; j++)
			{
				_pools[i][j] = Instantiate(prefabs[i], transform.position, prefabs[i].transform.rotation) as GameObject;
				_pools[i][j].transform.parent = transform;
				_pools[i][j].SetActive(false);
			}
		}
	}

	public static GameObject GetNextObject(int poolId)
	{
		return GetNextObject(poolId, false);
	}

	/// <summary>
	/// restart: an object still in use is switched off and on again, so its effect starts over.
	/// </summary>
	public static GameObject GetNextObject(int poolId, bool restart)
	{
		GameObject[] pool = _instance._pools[poolId];
		GameObject obj = pool[_instance._next[poolId]];
		_instance._next[poolId] = (_instance._next[poolId] + 1) % pool.Length;
		if (restart)
			obj.SetActive(false);
		obj.SetActive(true);
		return obj;
	}

	public static GameObject GetNextObject(int poolId, Vector3 position)
	{
		GameObject obj = GetNextObject(poolId, true);
		obj.transform.position = position;
		return obj;
	}
}
