/*
 * Plays menu sound clips through a single AudioSource fetched in Awake, reachable from other
 * scripts through a static instance; Accept and Next assign their clip and then call Play.
 */
using UnityEngine;

public class MegaSounds : MonoBehaviour
{
    public static MegaSounds instance;

    public AudioClip accept, back, next, fail;
    public AudioSource a;

    private void Awake()
    {
        instance = this;
        a = GetComponent<AudioSource>();
    }

    public void Accept()
    {
        a.clip = accept;
        Play();
    }

    public void Next()
    {
        a.clip = next;
        Play();
    }

    public void Play()
    {
        if (!a.isPlaying)
            a.Stop();
        a.Play();
    }
}
