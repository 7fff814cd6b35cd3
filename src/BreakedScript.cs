/*
 * Debris whose child rigidbodies burst out with random impulse and torque each time the object is
 * re-enabled. On disable they are scattered back to random local positions and stopped.
 */
using UnityEngine;

public class BreakedScript : MonoBehaviour {
	
	Rigidbody[] rbs;
	AudioSource audio;

	bool setuped;

	void OnEnable () {
		
		// The first enable only caches components, so there is no burst at the first activation.
		if(!setuped){

			rbs = GetComponentsInChildren<Rigidbody>();
			audio = GetComponent<AudioSource>();
			setuped = true;
		}
		else{

			for(int i = 0; i < rbs.Length; i++){

				rbs[i].AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * Random.Range(10, 30), ForceMode.Impulse);
				rbs[i].AddTorque(Vector3.one * Random.Range(-45f, 45f)); 
			}
		}
	}

	void OnDisable(){

		for(int i = 0; i < rbs.Length; i++){

			rbs[i].transform.localPosition = MegaHelp.RandomVector3();
			rbs[i].velocity = Vector3.zero;
			rbs[i].angularVelocity = Vector3.zero;
		}
	}
}
