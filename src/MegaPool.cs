/*
 * Keeps static pools of prefab instances, filled once in Awake from the Inspector arrays, so any
 * code can fetch an instance by prefab name without a reference to this component. Get reactivates
 * an inactive instance of the named pool at a given position and rotation. An instance goes back
 * to its pool just by being deactivated. GetEffect works differently: each effect has one shared
 * instance, which is moved and replayed through its MegaEffect.
 */
using UnityEngine;

public class MegaPool : MonoBehaviour
{
	public static PooledObject[] pooled;
	public static PooledEffect[] sEffects;

	public PooledObject[] objects;
	public PooledEffect[] effects;

	/// <summary>
	/// Copies the Inspector arrays into the statics and fills them: count inactive instances a pool,
	/// one instance an effect. The static lookups below need this Awake to have run first.
	/// </summary>
	public void Awake()
	{
		pooled = objects;
		sEffects = effects;

		for (int p = 0; p < pooled.Length; p++)
		{
			pooled[p].name = pooled[p].prefab.name;
			pooled[p].objs = new GameObject[pooled[p].count];

			for (int o = 0; o < pooled[p].count; o++)
			{
				pooled[p].objs[o] = Instantiate(pooled[p].prefab);
				pooled[p].objs[o].SetActive(false);
			}
		}

		for (int e = 0; e < sEffects.Length; e++)
		{
			sEffects[e].name = sEffects[e].prefab.name;
			sEffects[e].obj = Instantiate(sEffects[e].prefab);
			sEffects[e].effect = sEffects[e].obj.GetComponent<MegaEffect>();
		}
	}

	/// <summary>
	/// Returns the index of the first pool whose prefab name equals name, or -1 when none does;
	/// pooled is null until Awake runs, so calling earlier throws.
	/// </summary>
	public static int IndexByName(string name)
	{
		int idx = -1;

		for (int p = 0; p < pooled.Length; p++)
		{
			if (pooled[p].name == name)
			{
				idx = p;
				break;
			}
		}

		return idx;
	}

	/// <summary>
	/// Returns null and changes nothing when no pool has that name or all of its instances are
	/// active; the default pos is the origin, and the default rot is new Quaternion(), whose four
	/// components are all zero.
	/// </summary>
	public static GameObject Get(string name, Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
	{
		GameObject obj = null;

		for (int p = 0; p < pooled.Length; p++)
		{
			if (pooled[p].name == name)
			{
				for (int o = 0; o < pooled[p].objs.Length; o++)
				{
					// An instance counts as free whenever activeInHierarchy is false, so it is
					// reused once it or any parent has been deactivated.
					if (!pooled[p].objs[o].activeInHierarchy)
					{
						obj = pooled[p].objs[o];
						break;
					}
				}
			}
		}

		if (obj)
		{
			obj.transform.position = pos;
			obj.transform.rotation = rot;
			obj.SetActive(true);
		}

		return obj;
	}

	/// <summary>
	/// Never looks for a free instance: every call reuses the one object of the named effect and
	/// calls Play on it, and the result is null only for an unknown name.
	/// </summary>
	public static GameObject GetEffect(string name, Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
	{
		GameObject obj = null;

		for (int p = 0; p < sEffects.Length; p++)
		{
			if (sEffects[p].name == name)
			{
				obj = sEffects[p].obj;
				sEffects[p].effect.Play();
			}
		}

		if (obj)
		{
			obj.transform.position = pos;
			obj.transform.rotation = rot;
		}

		return obj;
	}
}

[System.Serializable]
public class PooledObject
{
	[HideInInspector]
	public string name;
	public GameObject prefab;
	[HideInInspector]
	public GameObject[] objs;
	/// <summary>
	/// Number of instances Awake creates for this pool; 10 unless changed in the Inspector.
	/// </summary>
	public int count = 10;
}

[System.Serializable]
public class PooledEffect
{
	[HideInInspector]
	public string name;
	public GameObject prefab;
	public MegaEffect effect;
	[HideInInspector]
	public GameObject obj;
}
