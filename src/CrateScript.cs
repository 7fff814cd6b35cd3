/*
 * Breakable crate. Each hit lowers health, and a zero-vector hit sets it to zero. At zero the
 * crate spawns a pooled deadName object. A normal crate then drops loot and hides. An explosive
 * one waits 0.05 seconds and blasts everything it can see within 12 units.
 */
using UnityEngine;
using System.Collections;

public class CrateScript : MonoBehaviour, IDamageable<Vector3> {

	public GameObject loot;
	public string deadName;
	public bool explosive;
	public int health = 2;

	/// <summary>
	/// Explode passes a zero vector to close targets, so nearby crates are destroyed outright, and
	/// explosive ones explode in turn.
	/// </summary>
	public void Damage (Vector3 dir){

		if(dir != Vector3.zero){

			health--;
		}
		else{

			health = 0;
		}

		if(health == 0){

			MegaPoolRuntime.instance.GetObject(deadName, transform.position, transform.rotation); 

			if(!explosive){

				if(loot != null){

					GameObject g = Instantiate(loot, transform.position, transform.rotation);
					g.GetComponent<Rigidbody>().AddForce(Vector3.up * 5f, ForceMode.Impulse);
				}

				gameObject.SetActive(false);
			}
			else{

				StartCoroutine(Explode());
			}
		}
	}

	public IEnumerator Explode(){

		yield return new WaitForSeconds(0.05f);

		MegaEffectsPool.instance.GetEffect("Explode", transform.position, new Quaternion());

		Collider[] cls = Physics.OverlapSphere(transform.position, 12f, 1281);

		if(cls.Length > 0){
			
			for(int i = 0; i < cls.Length; i++){

				RaycastHit hit;
				Physics.Raycast(transform.position, cls[i].transform.position - transform.position, out hit, 12f, 1281);

				// The target is skipped when the ray toward it first meets some other collider, so
				// cover blocks the blast.
				if(hit.collider != cls[i]){

					continue;
				}

				// The velocity is cleared first, so every body gets the same horizontal impulse of
				// 40 away from the crate, whatever it was doing.
				if(cls[i].attachedRigidbody){

					cls[i].attachedRigidbody.velocity = Vector3.zero;
					Vector3 v = Vector3.ProjectOnPlane(cls[i].transform.position - transform.position, Vector3.up).normalized; 
					cls[i].attachedRigidbody.AddForce(v * 40f, ForceMode.Impulse);
				}

				IDamageable<Vector3> d = cls[i].GetComponent<IDamageable<Vector3>>();

				if(d != null){

					// Targets closer than 4 units get a zero vector, which CrateScript and
					// GroundEnemy treat as lethal. Farther targets get a vector of length 20 minus
					// the distance: at 10 units, length 10.
					if(hit.distance < 4f){

						d.Damage(Vector3.zero);
					}
					else{

						d.Damage((cls[i].transform.position - transform.position).normalized * (20f - hit.distance));
					}
				}
			}
		}
		
		gameObject.SetActive(false);
	}
}
