/*
 * Declares a contract for things a player, typed by T, can interact with.
 */
using UnityEngine;

public interface IInteractable<T> {
	void Interact(T player);
}
