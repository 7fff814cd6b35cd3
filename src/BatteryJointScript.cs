/*
 * Socket for objects tagged Battery. On entry the battery is frozen and snapped onto the child
 * "Clems". Particles and sound play twice, one second apart, and onEvent fires one second after
 * the second burst.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class BatteryJointScript : MonoBehaviour {

	public UnityEvent onEvent;
	AudioSource audio;

	void OnTriggerEnter(Collider c){

		if(c.CompareTag("Battery")){

			StartCoroutine(Activate(c));
		}
	}

	IEnumerator Activate(Collider c){

		c.attachedRigidbody.isKinematic = true;
		c.attachedRigidbody.velocity = Vector3.zero;

		Transform clem = transform.Find("Clems");
		c.transform.rotation = clem.rotation;
		c.transform.position = clem.position;
		clem.GetComponentInChildren<ParticleSystem>().Play();
		GetComponent<AudioSource>().Play();

		yield return new WaitForSeconds(1f);

		clem.GetComponentInChildren<ParticleSystem>().Play();
		GetComponent<AudioSource>().Play();

		yield return new WaitForSeconds(1f);

		onEvent.Invoke();
	}
}
