/*
 * One-shot trigger: the first Player entry invokes e and disables this object.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyTrigger : MonoBehaviour {

	public UnityEvent e;

	void OnTriggerEnter(Collider c){

		if(c.CompareTag("Player")){

			e.Invoke();
			gameObject.SetActive(false);
		}
	}
}
