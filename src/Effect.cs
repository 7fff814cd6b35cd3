/*
 * Caches its transform in t on each enable and plays the assigned audio source and particle
 * system, skipping either one when it is unassigned.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    public AudioSource audio;
    public ParticleSystem particle;
    [HideInInspector]
    public Transform t;

    public virtual void OnEnable()
    {
        t = transform;
    }

    public virtual void Play()
    {
        if (audio)
            audio.Play();
        if (particle)
            particle.Play();
    }
}
