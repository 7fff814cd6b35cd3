/*
 * Moves this object dir units per second along its own local axes each frame.
 */
using UnityEngine;

public class DollyScript : MonoBehaviour {

	public Transform t;
	public Vector3 dir;

	void Start(){

		t = transform;
	}

	void Update(){

		t.Translate(dir * Time.deltaTime);
	}
}
