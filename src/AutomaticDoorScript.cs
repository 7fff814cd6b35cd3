/*
 * Door that, when damaged, glides up three units from the position it had at Awake, closing part
 * of the remaining gap each frame.
 */
using UnityEngine;
using System.Collections;

public class AutomaticDoorScript : MonoBehaviour, IDamageable<Vector3> {

	Vector3 pos;

	void Awake(){

		pos = transform.position;
	}

	public void Damage (Vector3 dir){

		StartCoroutine(Open());
	}

	IEnumerator Open(){

		Vector3 tPos = pos + Vector3.up * 3f;

		while(transform.position != tPos){

			transform.position = Vector3.Lerp(transform.position, tPos, Time.deltaTime * 2f);
			yield return null;
		}
	}
}
