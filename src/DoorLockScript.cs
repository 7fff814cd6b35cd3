/*
 * Two-leaf door toggled by damage: each hit flips open and slides both leaves. The open positions
 * are the leaves' starting local positions. The closed ones are offset by amp along local forward,
 * in opposite directions for the two leaves.
 */
using UnityEngine;
using System.Collections;

public class DoorLockScript : MonoBehaviour, IDamageable<Vector3> {

	public Transform leftDoor;
	public Transform rightDoor;
	public bool open;
	public Vector3 oPosA;
	public Vector3 oPosB;
	public Vector3 cPosA;
	public Vector3 cPosB;
	public float amp = 1f;
	
	void Start(){

		oPosA = leftDoor.localPosition;
		oPosB = rightDoor.localPosition;
		cPosA = oPosA + Vector3.forward * amp;
		cPosB = oPosB - Vector3.forward * amp;

		if(open){

			leftDoor.localPosition = oPosA;
			rightDoor.localPosition = oPosB;
		}
		else{

			leftDoor.localPosition = cPosA;
			rightDoor.localPosition = cPosB;
		}
	}

	IEnumerator Opening(){

		yield return new WaitForSeconds(0.2f);

		// Only the left leaf ends the loop. Both leaves are offset by amp and move at 4 units per
		// second, so they arrive together.
		while(leftDoor.localPosition != oPosA){

			leftDoor.localPosition = Vector3.MoveTowards(leftDoor.localPosition, oPosA, Time.deltaTime * 4f);
			rightDoor.localPosition = Vector3.MoveTowards(rightDoor.localPosition, oPosB, Time.deltaTime * 4f);
			yield return null;
		}
	}

	IEnumerator Closing(){

		yield return new WaitForSeconds(0.2f);

		while(leftDoor.localPosition != cPosA){
			
			leftDoor.localPosition = Vector3.MoveTowards(leftDoor.localPosition, cPosA, Time.deltaTime * 4f);
			rightDoor.localPosition = Vector3.MoveTowards(rightDoor.localPosition, cPosB, Time.deltaTime * 4f);
			yield return null;
		}
	}

	public void Damage (Vector3 dir){

		// Stopping the running slide first lets a hit in mid-motion reverse the door from wherever
		// the leaves are.
		StopAllCoroutines();
		open = !open;

		if(open){

			StartCoroutine(Opening());
		}
		else{

			StartCoroutine(Closing());
		}
	}
}
