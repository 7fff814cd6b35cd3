/*
 * Runtime pool reached through the static instance set in Awake. Each RuntimePooled entry gets
 * count disabled copies of its prefab, with their transforms and rigidbodies cached at the same
 * indices. GetObject activates an inactive copy of the named prefab at a pose. When every copy is
 * active, it recycles one chosen by stepping lastUsed.
 */
using UnityEngine;

public class MegaPoolRuntime : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake, and null until one has run.
	/// </summary>
	public static MegaPoolRuntime instance;

	public RuntimePooled[] pooled;

	/// <summary>
	/// Builds every pool once, on awake: count inactive instances each, with transform and rigidbody
	/// cached at the same index as the object.
	/// </summary>
	void Awake()
	{
		instance = this;

		for (int p = 0; p < pooled.Length; p++)
		{
			RuntimePooled pd = pooled[p];

			pd.objs = new GameObject[pd.count];
			pd.ts = new Transform[pd.count];
			pd.rbs = new Rigidbody[pd.count];

			for (int i = 0; i < pd.count; i++)
			{
				GameObject o = Instantiate(pd.prefab);
				pd.objs[i] = o;
				pd.ts[i] = o.transform;
				pd.rbs[i] = o.GetComponent<Rigidbody>();
				pd.name = pd.prefab.name;
				o.SetActive(false);
			}
		}
	}

	public GameObject GetObject(string n, Vector3 pos, Quaternion rot = new Quaternion())
	{
		GameObject outO = null;

		bool found = false;
		for (int p = 0; p < pooled.Length; p++)
		{
			if (n == pooled[p].name)
			{
				RuntimePooled pd = pooled[p];

				// The scan does not stop at the first match, so the last inactive copy in the
				// array is the one taken and recorded in lastUsed.
				for (int o = 0, fsize = pd.objs.Length; o < fsize; o++)
				{
					if (!pd.objs[o].activeInHierarchy)
					{
						outO = pd.objs[o];
						pd.lastUsed = o;
						found = true;
					}
				}

				if (found)
					break;

				// When every copy is active, lastUsed is stepped by 1 through MegaHelp.IndexStep
				// over count. That copy is disabled here and enabled again below, so its OnDisable
				// and OnEnable run before it is reused.
				pd.lastUsed = MegaHelp.IndexStep(pd.lastUsed, pd.count, 1);
				outO = pd.objs[pd.lastUsed];
				outO.SetActive(false);
			}
		}

		if (outO)
		{
			outO.transform.position = pos;
			outO.transform.rotation = rot;
			outO.SetActive(true);
			return outO;
		}

		return null;
	}

}

[System.Serializable]
public class RuntimePooled
{
	[HideInInspector]
	public string name;
	public GameObject prefab;
	public int count;

	[HideInInspector]
	public GameObject[] objs;
	[HideInInspector]
	public Transform[] ts;
	[HideInInspector]
	public Rigidbody[] rbs;
	/// <summary>
	/// Index of the copy handed out last; starts at zero.
	/// </summary>
	[HideInInspector]
	public int lastUsed;
}
