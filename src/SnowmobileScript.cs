/*
 * An interacting player enters this object as a vehicle through EnterTheVehicle.
 */
using UnityEngine;

public class SnowmobileScript : MonoBehaviour, IInteractable<PlayerController3D>
{
    public void Interact(PlayerController3D p)
    {
        p.EnterTheVehicle(gameObject);
    }
}
