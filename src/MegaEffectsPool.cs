/*
 * Keeps one instance of each effect prefab made at startup and replays it on request, reached
 * through a static instance set in Awake. Awake fills each PEffect entry's hidden fields from its
 * prefab, and GetEffect then finds an entry by that name, moves its object and plays its Effect.
 */
using UnityEngine;

public class MegaEffectsPool : MonoBehaviour
{
    public static MegaEffectsPool instance;
    public PEffect[] pooled;

    private void Awake()
    {
        instance = this;

        // INSTANTIATE POOLED EFFECTS
        for(int i = 0; i < pooled.Length; i++)
        {
            GameObject g = Instantiate(pooled[i].prefab);
            pooled[i].e = g;
            // Stores the prefab's name rather than the clone's, which Unity gives a "(Clone)"
            // suffix.
            pooled[i].name = pooled[i].prefab.name;
            pooled[i].t = g.transform;
            pooled[i].effect = g.GetComponent<Effect>();
        }
    }

    /// <summary>
    /// Only the first matching entry is used, and since each effect has one instance a repeat call
    /// moves and replays that same object; an unknown name does nothing.
    /// </summary>
    public void GetEffect(string n, Vector3 pos, Quaternion rot = new Quaternion())
    {
        // PLAY ONE OF THE EFFECTS BY NAME
        for(int i = 0; i < pooled.Length; i++)
        {
            if (n == pooled[i].name)
            {
                pooled[i].t.position = pos;
                pooled[i].t.rotation = rot;
                pooled[i].effect.Play();
                return;
            }
        }
    }
}

/// <summary>
/// Class holding aditional data regarding effects.
/// </summary>
[System.Serializable]
public class PEffect
{
    [HideInInspector]
    public string name;
    /// <summary>
    /// Only prefab is set in the editor; the hidden fields are filled by MegaEffectsPool.Awake.
    /// </summary>
    public GameObject prefab;
    [HideInInspector]
    public GameObject e;
    [HideInInspector]
    public Transform t;
    [HideInInspector]
    public Effect effect;
}
