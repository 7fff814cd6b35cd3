/*
 * Trigger that moves any collider tagged Player to targetPos.
 */
using UnityEngine;

public class BottomScript : MonoBehaviour {

	public Transform targetPos;
	
	void OnTriggerEnter(Collider c){

		if(c.CompareTag("Player")){

			c.transform.position = targetPos.position;
		}
	}
}
