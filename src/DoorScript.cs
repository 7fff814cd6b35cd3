/*
 * Double door driven by Open and Close. Each one cancels any running slide and starts a new one
 * after half a second. The open positions are 1.5 units from the start positions: the left leaf
 * moves along local +x and the right along -x. The leaves' positions are the only shared state
 * between the coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DoorScript : MonoBehaviour {

	public Transform tDoorL;
	public Transform tDoorR;
	public Vector3 posL;
	public Vector3 posR;
	public Vector3 posLO;
	public Vector3 posRO;
	public bool open;

	void Start(){

		posL = tDoorL.localPosition;
		posR = tDoorR.localPosition;
		posLO = posL - Vector3.left * 1.5f;
		posRO = posR - Vector3.right * 1.5f;
	}

	IEnumerator Play(){

		while(true){

			yield return new WaitForSeconds(2f);
			StartCoroutine(Opening());
			yield return new WaitForSeconds(2f);
			StartCoroutine(Closing());
		}
	}

	public void Open(){

		StopAllCoroutines();
		StartCoroutine(Opening());
	}

	public void Close(){

		StopAllCoroutines();
		StartCoroutine(Closing());
	}

	IEnumerator Opening(){

		yield return new WaitForSeconds(0.5f);

		float time = 0;

		// time goes from 0 to 1 in half a second. Each frame lerps from the current position by
		// time, so the motion eases out and lands exactly on the target when time hits 1.
		while(time != 1f){

			time = Mathf.MoveTowards(time, 1f, Time.deltaTime * 2f);
			tDoorL.localPosition = Vector3.Lerp(tDoorL.localPosition, posLO, time);
			tDoorR.localPosition = Vector3.Lerp(tDoorR.localPosition, posRO, time);
			yield return null;
		}
	}

	IEnumerator Closing(){

		yield return new WaitForSeconds(0.5f);

		float time = 0;
		
		while(time != 1f){

			time = Mathf.MoveTowards(time, 1f, Time.deltaTime * 2f);
			tDoorL.localPosition = Vector3.Lerp(tDoorL.localPosition, posL, time);
			tDoorR.localPosition = Vector3.Lerp(tDoorR.localPosition, posR, time);
			yield return null;
		}
	}

	void Update(){

	}
}
