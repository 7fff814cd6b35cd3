/*
 * Grabs the first rigidbody that enters its trigger and reels it in. A LineRenderer draws the
 * tongue from tonguePointA to tonguePointB and then to the held target or a resting tip. Update
 * refreshes those points. FixedUpdate waits out a short delay, pulls the target and picks the
 * animation frame. Chaw hurts the held target, and Damage lets it go.
 */
using UnityEngine;

public class BarnacleScript : MonoBehaviour, IDamageable<Vector3> {

	public Transform t;
	public Transform tTarget;
	public LineRenderer lr;
	public float dTime;
	public float strength;
	public SpriteAnimator anim;
	public Transform tonguePointA;
	public Transform tonguePointB;

	public void Damage (Vector3 dir){

		if(tTarget){

			tTarget = null;
		}
	}

	/// <summary>
	/// Sets up the line's three points: tonguePointA, tonguePointB, and a resting tip half a unit
	/// below B. Both ends are 0.1 wide.
	/// </summary>
	public void AddTongue(){

		RaycastHit hit;
		if(Physics.Raycast(transform.position - Vector3.down, Vector3.down, out hit, 100f, 1)){

			int segments = Mathf.RoundToInt(hit.distance / 2f);

			for(int i = 0; i < segments; i++){

			}
		}

		lr = gameObject.GetComponent<LineRenderer>();

		lr.SetPosition(0, tonguePointA.position);
		lr.SetPosition(1, tonguePointB.position); 
		lr.SetPosition(2, tonguePointB.position - Vector3.up * 0.5f);

		lr.endWidth = 0.1f;
		lr.startWidth = 0.1f;
	}

	void Start(){

		AddTongue();
		t = transform;
		anim = GetComponent<SpriteAnimator>();
	}

	void Update(){

		lr.SetPosition(0, tonguePointA.position);
		lr.SetPosition(1, tonguePointB.position);

		if(tTarget){

			lr.SetPosition(2, tTarget.position);
		}
		else{

			lr.SetPosition(2, tonguePointB.position - Vector3.up * 0.5f);
		}

	}

	void FixedUpdate(){

		if(tTarget){

			lr.SetPosition(1, tTarget.position);

			// For dTime seconds after a grab (0.5 from OnTriggerEnter) there is no pull and
			// strength is reset to 50. After that, the force pulls the target toward a point one
			// unit above t.
			if(dTime > 0){

				dTime -= Time.deltaTime;
				strength = 50f;
			}
			else{

				tTarget.GetComponent<Rigidbody>().AddForce((tTarget.position - t.position - Vector3.up).normalized * -strength);
			}

			// Frame 1 is used within 4 units of the point one unit below t, and frame 2 farther
			// out. With no target, FixedUpdate uses frame 0.
			if(Vector3.Distance(tTarget.position, t.position - Vector3.up) < 4f){

				anim.index = 1;
			}
			else{

				anim.index = 2;
			}
		}
		else{

			anim.index = 0;
		}
	}

	/// <summary>
	/// dir points from the barnacle to the target, so the impulse of -10 drags the target inward.
	/// The target is then damaged with a vector of length 5 along dir.
	/// </summary>
	public void Chaw(){

		if(!tTarget) return;

		Vector3 dir = (tTarget.position - t.position).normalized;

		tTarget.GetComponent<Rigidbody>().AddForce(dir * -10f, ForceMode.Impulse);

		IDamageable<Vector3> d = tTarget.GetComponent<IDamageable<Vector3>>();

		if(d != null){

			d.Damage(dir.normalized * 5f);
		}
		
		// Damage may have disabled the target; dropping it then stops the tongue from following an
		// inactive object.
		if(!tTarget.gameObject.activeInHierarchy){

			tTarget = null;
		}
	}

	void OnCollisionEnter(Collision c){


	}

	/// <summary>
	/// Only one target is held at a time, and colliders without a rigidbody are ignored. The player
	/// is damaged and other bodies get an outward impulse of 10. Either way, the 0.5 second wait
	/// before reeling in starts.
	/// </summary>
	void OnTriggerEnter(Collider c){

		if(!tTarget){

			if(c.attachedRigidbody){

				tTarget = c.transform;

				if(c.CompareTag("Player")){

					c.GetComponent<PlayerController3D>().Damage((tTarget.position - t.position).normalized * 5f);
				}
				else{

					c.attachedRigidbody.AddForce((tTarget.position - t.position).normalized * 10f, ForceMode.Impulse);
				}

				dTime = 0.5f;
			}
		}
	}
}
