/*
 * Implements IDamageable<Vector3> with empty Damage, Start and Update methods.
 */
using UnityEngine;

public class VortigauntScript : MonoBehaviour, IDamageable<Vector3>
{
    public void Damage(Vector3 dir)
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
