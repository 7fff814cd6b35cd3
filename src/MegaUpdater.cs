/*
 * Calls MegaUpdate on every registered IUpdatable from one Update, so those objects need no Update
 * of their own. The list and count are static and shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class MegaUpdater : MonoBehaviour
{
    public static int count;
    public static List<IUpdatable> updatables = new List<IUpdatable>();

    public static void AddUpdatable(IUpdatable iu)
    {
        updatables.Add(iu);
        count = updatables.Count;
    }

    /// <summary>
    /// The static list outlives scene loads, so it must be emptied here to drop old entries.
    /// </summary>
    public static void Reset()
    {
        updatables.Clear();
        count = 0;
    }

    private void Update()
    {
        for (int i = 0; i < count; i++)
            updatables[i].MegaUpdate();
    }
}
