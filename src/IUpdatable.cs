/*
 * Declares a contract exposing a single parameterless update method, MegaUpdate.
 */
using UnityEngine;

public interface IUpdatable {
	void MegaUpdate();
}
