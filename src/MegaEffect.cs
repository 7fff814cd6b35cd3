/*
 * Plays the particle system on every enable or Play call and restarts a coroutine that counts
 * elapsed time up to lifetime and then ends.
 */
using System.Collections;
using UnityEngine;

public class MegaEffect : MonoBehaviour
{
    public float lifetime;
    public ParticleSystem particle;

    public void OnEnable()
    {
        Play();
    }

    public void Play()
    {
        // Stopping first keeps only one count running at a time.
        StopAllCoroutines();
        particle.Play();
        StartCoroutine(Playing());
    }

    private IEnumerator Playing()
    {
        float time = 0;
        while (time < lifetime)
        {
            time += Time.deltaTime;
            yield return null;
        }
    }
}
