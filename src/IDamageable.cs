/*
 * Declares a generic damage contract; ZombieScript passes it horizontal vectors.
 */
using UnityEngine;

public interface IDamageable<T> {
	void Damage(T dmgDir);
}
