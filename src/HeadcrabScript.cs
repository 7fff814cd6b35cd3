/*
 * Leaping enemy built on GroundEnemy. A coroutine started in Awake checks every 0.5 to 1.5 seconds
 * while it has a target. When grounded, not contused, on frame 0 and within 20 units, it jumps
 * ballistically at the target. Update picks the frame from grounded and contused. FixedUpdate
 * damps ground sliding, and touching the target on frame 1 damages it.
 */
using UnityEngine;
using System.Collections;

public class HeadcrabScript : GroundEnemy {

	private bool contused;
	public AudioClip[] attacks;
	public RaycastHit hit;
	public int misses;

	public override void Damage(Vector3 dir){

		base.Damage(dir);

		rb.velocity = Vector3.zero;

		// When hit in the air it is stopped, then knocked horizontally along the hit with 5 and
		// upward with 10.
		if(!grounded){

			rb.AddForce(Vector3.ProjectOnPlane(dir.normalized, Vector3.up) * 5, ForceMode.Impulse);
			rb.AddForce(Vector3.up * 10f, ForceMode.Impulse);
		}

		contused = true;
	}

	public override void Awake(){

		base.Awake();
		StartCoroutine(HeadcrabAI());
	}

	public override void OnCollisionEnter(Collision c){

		base.OnCollisionEnter(c);

		if(c.transform == tTarget){

			// Frame 1 is set by Attack and whenever it is airborne and not contused, so only a
			// leap hurts the target.
			if(anim.index == 1){

				tTarget.GetComponent<PlayerController3D>().Damage(c.contacts[0].normal * Random.Range(5f, 10f)); 
			}
		}
	}

	IEnumerator HeadcrabAI(){

		while(!dead){

			if(tTarget){

				if(grounded){

					if(!contused && anim.index == 0){

						if(Vector3.Distance(tTarget.position, t.position) < 20f){

							Attack();
						}
					}
				}

				yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
			}
			else{

				yield return null;
			}
		}
	}

	void Update(){

		if(grounded){

			if(!dead){

				anim.index = 0;
			}
			else{

				anim.index = 3;
			}

			if(contused){

				contused = false;
			}
		}
		else{

			if(!contused){

				anim.index = 1;
			}
			else{

				anim.index = 2;
			}
		}
	}

	void FixedUpdate(){

		if(grounded){

			if(rb.velocity.sqrMagnitude > 0){

				rb.AddForce(rb.velocity * -8f);
			}
		}
	}

	public void Attack(){

		anim.index = 1;

		// A jump whose line to the target first hits something not on layer 8 counts as a miss.
		// After three misses in a row the target is dropped.
		if(Physics.Raycast(t.position, (tTarget.position - t.position).normalized, out hit, 40f, 257)){

			if(hit.collider.gameObject.layer != 8){

				misses++;
			}
			else{

				misses = 0;
			}
		}

		rb.velocity = Vector3.zero;

		// Arc height grows with distance, clamped to 0.25..1: at 10 units, 10 / 20 = 0.5.
		float height = Mathf.Clamp(Vector3.Distance(tTarget.position, t.position) / 20f, 0.25f, 1f);

		Vector3 vel = MegaHelp.BallisticTrajectory(t.position, tTarget.position + Vector3.up, height, 3f);

		rb.AddForce(vel, ForceMode.Impulse);
		audio.clip = attacks[Random.Range(0, attacks.Length)];

		if(audio.isPlaying){ 

			audio.Stop();
		}

		audio.Play();

		if(misses > 2){

			misses = 0;
			tTarget = null;
		}
	}
}
