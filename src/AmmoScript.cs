/*
 * An ItemClass item whose Use adds ammoCount bullets to weapon weaponIndex, marks that weapon
 * obtained and switches to it before the base Use runs.
 */
using UnityEngine;

public class AmmoScript : ItemClass {

	public int weaponIndex;
	public int ammoCount;

	public override void Use(){

		player.weapons[weaponIndex].bulletsCount += ammoCount;
		player.weapons[weaponIndex].obtainded = true;
		player.SwitchWeapon(0, weaponIndex);
		base.Use();
	}
}
