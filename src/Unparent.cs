/*
 * Moves its object to the scene root on Start, detaching it from its parent.
 */
using UnityEngine;

public class Unparent : MonoBehaviour
{
    private void Start()
    {
        transform.SetParent(null);
    }
}
