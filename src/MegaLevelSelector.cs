/*
 * Component whose Start and Update methods have empty bodies, doing nothing.
 */
using UnityEngine;

public class MegaLevelSelector : MonoBehaviour {

	private void Start () {
	}

	private void Update () {
	}
}
