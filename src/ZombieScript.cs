/*
 * Drives a ground enemy that pushes toward its target tTarget, attacks at close range, and can
 * fling loose Throwable objects at that target. FixedUpdate sets anim.index from distance and
 * grounded state: 2 while it is being pushed toward the target, 1 when close, and 0 once idle. The
 * wait field delays leaving index 1 after a bump. OnTriggerEnter picks a resting Throwable as
 * throwTarget when the target is at least 8 units away and starts Throw, which launches it on a
 * ballistic arc once within 2 units; touching it first launches it sooner. Attack pushes and
 * damages colliders within 4 units that are in line of sight.
 */
using UnityEngine;
using System.Collections;

public class ZombieScript : GroundEnemy {
	public float
		time = 0f,
		wait = 0f;
	public Vector3
		dir = Vector3.zero,
		gVel = Vector3.zero;

	public Transform throwTarget;

	RaycastHit hit;

	//Damage
	public override void Damage(Vector3 dir) {
		base.Damage(dir);
		// Clearing the pending throw makes Throw's loop end without launching anything.
		if(throwTarget) {
			throwTarget = null;
		}
	}

	void FixedUpdate() {
		gVel = rb.velocity;
		// Flattening the velocity keeps the braking forces below horizontal, so they never fight
		// gravity.
		gVel.y = 0f;
		if(tTarget != null) {
			if(grounded) {
				// Beyond 4 units it moves toward the target; within 4 units it brakes and uses
				// attack index 1.
				if(Vector3.Distance(tTarget.position, t.position) > 4f) {
					//Attack direction
					if(anim.index == 2) {
						if(throwTarget && throwTarget.gameObject.activeInHierarchy) {
							dir = (throwTarget.position - t.position).normalized;
						}
						else {
							dir = (tTarget.position - t.position).normalized;
						}
						dir = Vector3.ProjectOnPlane(dir, Vector3.up);
						rb.AddForce(dir*100);
						// The cap keeps a 100-unit push every physics step from building speed
						// past 4.
						rb.velocity = Vector3.ClampMagnitude(rb.velocity, 4);
					}
					time = 0f;
					//Actual attack
					if(wait <= 0f) anim.index = 2;
					else wait -= Time.deltaTime;
				}
				else {
					//Attack anim
					anim.index = 1;
					//Slow down to a stop
					if(gVel.sqrMagnitude > 0f) {
						rb.AddForce(gVel*-8f);
					}
					// time grows at twice real time and resets once past 0.5, so one cycle lasts
					// about a quarter second.
					if(time > 0.5f) time = 0f;
					else time += Time.deltaTime*2f;
				}
			}
			else {
				if(gVel.sqrMagnitude != 0f) {
					// Airborne braking is stronger, factor 10 against 8 on the ground.
					rb.AddForce(-gVel*10f);
				}
			}
			// A deactivated target clears both references, so the next step takes the idle branch.
			if(tTarget.gameObject.activeInHierarchy == false) {
				tTarget = null;
				throwTarget = null;
			}
		}
		else {
			//Slow down to a stop
			if(gVel.sqrMagnitude > 0f) {
				rb.AddForce(gVel*-8f);
			}
			//Wait before resuming the wander
			if(wait <= 0f) anim.index = 0;
			else wait -= Time.deltaTime;
		}
	}

	public override void OnTriggerEnter(Collider c) {
		base.OnTriggerEnter(c);
		// The null test returns before the distance is read; only targets 8 or more units away
		// prompt a throw.
		if(tTarget == null || (tTarget != null && Vector3.Distance(t.position, tTarget.position) < 8)) return;
		if(!throwTarget && c.CompareTag("Throwable")) {
			// Only nearly still objects, speed under 1, get picked up.
			if(c.attachedRigidbody.velocity.sqrMagnitude < 1f) {
				throwTarget = c.transform;
				//Throw coroutine
				StartCoroutine(Throw());
			}
		}
	}

	void OnCollisionEnter(Collision c) {
		if(c.collider.CompareTag("Throwable")) {
			// A Throwable arriving faster than 5 units per second (squared speed above 25) is
			// stopped and damages the zombie along the contact normal.
			if(c.collider.attachedRigidbody.velocity.sqrMagnitude > 25f) {
				MegaEffectsPool.instance.GetEffect("Blood", c.contacts[0].point, new Quaternion());
				c.collider.attachedRigidbody.velocity = Vector3.zero;
				//Zombie damage
				Damage(c.contacts[0].normal);
				return;
			}
		}
		if(c.collider.attachedRigidbody != null) {
			// Touching the chosen object launches it at once; clearing throwTarget makes the
			// waiting Throw coroutine finish without a second launch.
			if(c.transform == throwTarget) {
				//Ballistic?
				float arcHeight = Vector3.Distance(t.position, tTarget.position)*0.04f;
				Vector3 ballisticForce = MegaHelp.BallisticTrajectory(throwTarget.position, tTarget.position, arcHeight, 3f);
				throwTarget.GetComponent<Rigidbody>().AddForce(ballisticForce, ForceMode.Impulse);
				//Projectile angular velocity
				throwTarget.GetComponent<Rigidbody>().AddTorque(Vector3.one * Random.Range(0, 90));
				throwTarget = null;
			}
			else {
				//Attack
				//Attack index
				anim.index = 1;
				// The 0.25 second wait holds index 1 before FixedUpdate may switch back to 2 or 0.
				wait = 0.25f;
			}
		}
	}

	IEnumerator Throw() {
		//Wait till we get close to the object
		while(throwTarget && Vector3.Distance(throwTarget.position, t.position) > 2) yield return null;
		//Now finally throw
		if(throwTarget) {
			//Ballistic?
			float arcHeight = Vector3.Distance(t.position, tTarget.position)*0.04f;
			Vector3 ballisticForce = MegaHelp.BallisticTrajectory(throwTarget.position, tTarget.position, arcHeight, 3f);
			throwTarget.GetComponent<Rigidbody>().AddForce(ballisticForce, ForceMode.Impulse);
			//Projectile angular velocity
			throwTarget.GetComponent<Rigidbody>().AddTorque(Vector3.one * Random.Range(0, 90));
			throwTarget = null;
		}
	}

	public void Attack() {
		Vector3 pos = t.position + Vector3.up * 1.5f;
		//Play attack sound
		PlaySound(attackSound);
		Collider[] c = Physics.OverlapSphere(pos, 4, 257);
		if(c.Length > 0) {
			for(int i = 0; i < c.Length; i++) {
				// The ray uses the same radius and mask, so only colliders that are the first
				// thing hit get affected.
				Physics.Raycast(pos, (c[i].transform.position - pos).normalized, out hit, 4, 257);
				if(hit.collider == c[i]) {
					if(c[i].attachedRigidbody) {
						c[i].attachedRigidbody.velocity = Vector3.zero;
						Vector3 pushDir = Vector3.ProjectOnPlane(c[i].transform.position - t.position, Vector3.up).normalized;
						// A small upward component lifts pushed bodies slightly off the ground.
						pushDir.y = 0.1f;
						c[i].attachedRigidbody.AddForce(pushDir * 20, ForceMode.Impulse);
					}
					//Damage everything it touches
					IDamageable<Vector3> d = c[i].GetComponent<IDamageable<Vector3>>();
					if(d!= null) {
						// The damage vector points horizontally from the victim toward the zombie,
						// with length 10 to 15.
						d.Damage(Vector3.ProjectOnPlane(t.position - c[i].transform.position, Vector3.up).normalized * Random.Range(10f, 15f));
					}
				}
			}
		}
	}
}
