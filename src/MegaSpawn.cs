/*
 * Spawns pooled objects in waves through MegaPool.Get, either on Start when spawnOnStart is set or
 * whenever Spawn is called. Each SpawnObject is one wave. After a single one-second delay for the
 * whole run, a wave's count objects appear half a second apart. The next wave starts only once
 * every object of the current wave has become inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MegaSpawn : MonoBehaviour
{
	public bool spawnOnStart;
	public SpawnObject[] objects;
	public Transform t;

	public List<GameObject> cached;

	void Start()
	{
		t = this.transform;

		if (spawnOnStart)
		{
			Spawn();
		}
	}

	public void Spawn()
	{
		StartCoroutine(Spawning());
	}

	public IEnumerator Spawning()
	{
		yield return new WaitForSeconds(1);
		MegaCamera2D mc = MegaCamera2D.instance;

		for (int i = 0; i < objects.Length; i++)
		{
			SpawnObject obj = objects[i];
			cached = new List<GameObject>();

			for (int j = 0; j < obj.count; j++)
			{
				Vector3 spawnPos = obj.pos;
				// Type 0 keeps pos. Types 1 and 2 place the object on the right or left edge of
				// MegaCamera2D's view at a random height, with z set to 0 by the Vector2 sum.
				switch (obj.spawnPosType)
				{
					case 0:
						break;
					case 1:
						spawnPos = (Vector2)mc.t.position + new Vector2(mc.frustumWidth / 2, Random.Range(-mc.frustumHeight / 2, mc.frustumHeight / 2));
						break;
					case 2:
						spawnPos = (Vector2)mc.t.position + new Vector2(-mc.frustumWidth / 2, Random.Range(-mc.frustumHeight / 2, mc.frustumHeight / 2));
						break;
				}
				GameObject spawned = MegaPool.Get(obj.megaPoolName, spawnPos, Quaternion.identity);
				if (spawned)
					cached.Add(spawned);
				yield return new WaitForSeconds(0.5f);
			}

			// Checked every 0.1 s; objects Get could not supply never enter cached, so they do not
			// hold up the wave.
			while (cached.Count > 0)
			{
				for (int r = 0; r < cached.Count; r++)
				{
					if (!cached[r].activeInHierarchy)
						cached.Remove(cached[r]);
				}
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
}

[System.Serializable]
public class SpawnObject
{
	public string megaPoolName;
	public int spawnPosType;
	public Vector3 pos;
	public int count = 10;
}
