/*
 * Pickup for a PlayerController3D: interacting adds count bullets to weapon wIndex, marks it
 * obtained, switches to it, plays sound and hides the pickup.
 */
using UnityEngine;

public class Ammo : MonoBehaviour, IInteractable<PlayerController3D>{

	public int wIndex;
	public int count;
	public AudioClip sound;
	
	public void Interact (PlayerController3D p){

		p.weapons[wIndex].bulletsCount += count;
		p.weapons[wIndex].obtainded = true;
		p.SwitchWeapon(0, wIndex);
		p.PlaySound(p.audio, sound);
		gameObject.SetActive(false);
	}
}
