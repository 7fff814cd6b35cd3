/*
 * Slides its object between its start position and that position plus offset, playing the attached
 * audio only while it moves.
 */
using System.Collections;
using UnityEngine;

public class SimpleDoorScript : MonoBehaviour
{
    public Transform t;
    public AudioSource audio;
    public Vector3 openPos;
    public Vector3 closedPos;
    public Vector3 offset;

    private void Start()
    {
        t = transform;
        audio = GetComponent<AudioSource>();
        closedPos = t.position;
        openPos = closedPos + offset;
    }

    public void Open()
    {
        // Stopping first lets a new call reverse a move that is still under way.
        StopAllCoroutines();
        StartCoroutine(Opening(openPos));
    }

    public void Close()
    {
        StopAllCoroutines();
        StartCoroutine(Opening(closedPos));
    }

    private IEnumerator Opening(Vector3 newPos)
    {
        audio.Play();
        while (t.position != newPos)
        {
            // Moves at 2 units per second, so an offset of (0,3,0) takes 1.5 seconds.
            t.position = Vector3.MoveTowards(t.position, newPos, Time.deltaTime*2);
            yield return null;
        }
        audio.Stop();
    }
}
