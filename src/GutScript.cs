/*
 * On each collision, with even odds, turns the child sprite 90 degrees about its forward axis.
 */
using UnityEngine;

public class GutScript : MonoBehaviour {

	public Transform tRend;

	void Awake(){

		tRend = GetComponentInChildren<SpriteRenderer>().transform;
	}

	void OnCollisionEnter(){

		float r = Random.Range(0f, 1f);

		if(r > 0.5f){

			tRend.Rotate(Vector3.forward * 90f);
		}
	}

}
