/*
 * Singleton gib set. Boom moves each child rigidbody to pos and fires it with a random MegaHelp
 * vector, its vertical part doubled, scaled by 7.5 to 15.
 */
using UnityEngine;

public class GutsScript : MonoBehaviour {

	public static GutsScript instance;

	public Rigidbody[] rbs;

	void Awake(){

		instance = this;
	}

	public void Boom(Vector3 pos){

		rbs = GetComponentsInChildren<Rigidbody>();

		for(int i = 0; i < rbs.Length; i++){

			rbs[i].transform.position = pos;
			Vector3 v = MegaHelp.RandomVector3();
			v.y *= 2f;
			rbs[i].velocity = Vector3.zero;
			rbs[i].AddForce(v * Random.Range(7.5f, 15f), ForceMode.Impulse);
		}
	}
}
