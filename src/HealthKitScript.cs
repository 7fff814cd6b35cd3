/*
 * Item whose Use raises player health by hp, capped at 100, before the base Use runs.
 */
using UnityEngine;

public class HealthKitScript : ItemClass {

	public int hp = 25;

	public override void Use(){

		int newHP = Mathf.Clamp((int)player.health + hp, 0, 100);
		player.SetHealth(newHP);
		base.Use();
	}
}
