using UnityEngine;
using System.Collections;

public class AutomaticDoorScript : MonoBehaviour, IDamageable<Vector3> {

	public void Damage (Vector3 dir){

		StartCoroutine(Open());
	}

	IEnumerator Open(){

		Vector3 pos = transform.position;
		Vector3 tPos = pos + Vector3.up * 3f;

		while(transform.position != tPos){

			transform.position = Vector3.Lerp(transform.position, tPos, Time.deltaTime * 2f);
			yield return null;
		}
	}
}
