/*
 * Deactivates its GameObject after lifeTime seconds, after more than maxCount 2D collisions, or
 * both, depending on byTime and byCollisions. Both counters reset each time the object is enabled,
 * so the object can be reused.
 */
using System.Collections;
using UnityEngine;

public class Deactivator : MonoBehaviour
{
    public bool byTime;
    public float time, lifeTime;
    public bool byCollisions;
    public int count, maxCount;

    private void OnEnable()
    {
        time = 0;
        count = 0;
        if (byTime) StartCoroutine(Timer());
    }

    private IEnumerator Timer()
    {
        while (time < lifeTime)
        {
            time += Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only a collision that arrives once count already equals maxCount deactivates the object;
    /// with maxCount 2, the third collision does.
    /// </summary>
    private void OnCollisionEnter2D()
    {
        if (!byCollisions) return;
        if (count < maxCount)
        {
            count += 1;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
