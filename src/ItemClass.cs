/*
 * Interact stores the player, then Use plays the item's sound through that player and deactivates
 * the item.
 */
using UnityEngine;

public class ItemClass : MonoBehaviour, IInteractable<PlayerController3D>
{
	public PlayerController3D	player;
	public AudioClip			sound;

	public void Interact(PlayerController3D p)
	{
		player = p;
		Use();
	}

	public virtual void Use()
	{
		player.PlaySound(player.audio, sound);
		gameObject.SetActive(false);
	}
}
