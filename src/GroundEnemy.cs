/*
 * Base ground enemy with health, grounded state and a target. The Player entering the trigger, or
 * SetTarget, sets the target and makes the sphere radius 4. Damage lowers health until a hit would
 * empty it, or a zero-vector hit lands. Either one calls Die, which spawns the pooled corpse and
 * disables the object. Subclasses override the virtual hooks.
 */
using UnityEngine;

public class GroundEnemy : MonoBehaviour, IDamageable<Vector3>{

	public int maxHealth = 3;
	public Transform t;
	public Transform tTarget;
	public Rigidbody rb;
	public SpriteAnimator anim;
	public bool grounded;
	public bool dead;
	[HideInInspector]
	public int health;
	public string deadName;

	public AudioSource audio;
	public AudioClip damageSound;
	public AudioClip dieSound;
	public AudioClip attackSound;

	public virtual void Awake(){

		health = maxHealth;
		t = transform;
		rb = GetComponent<Rigidbody>();

		if(!anim){

			anim = GetComponent<SpriteAnimator>();
		}

		if(!audio){

			audio = GetComponent<AudioSource>();
		}
	}

	public virtual void PlaySound(AudioClip a){

		if(audio.isPlaying){

			audio.Stop();
		}

		audio.clip = a;
		audio.Play();

	}

	public virtual void Damage(Vector3 dir){

		// Health is never decremented to zero; that hit calls Die instead. With maxHealth 3 the
		// third hit kills.
		if(health - 1 > 0 && dir != Vector3.zero){

			health--;

			// An untargeted enemy that is hit doubles its sphere radius, widening the area where
			// OnTriggerEnter can pick up the player.
			if(tTarget == null){
				GetComponent<SphereCollider>().radius *= 2f;
			}

		}
		else{

			if(!dead)
				Die();
		}
	}

	public virtual void SetTarget(){

		if(!tTarget){
			tTarget = PlayerController3D.instance.t;
			GetComponent<SphereCollider>().radius = 4f;	
		}
	}

	public virtual void Die(){

		dead = true;
		MegaPoolRuntime.instance.GetObject (deadName, rb.worldCenterOfMass ,t.rotation);
		gameObject.SetActive(false);
	}

	public virtual void OnCollisionEnter(Collision c){

		if(!grounded){

			// Counts as grounded only when a ray starting a quarter unit above the pivot hits
			// within half a unit downward.
			if(Physics.Raycast(t.position + Vector3.up * 0.25f, Vector3.down, 0.5f, 1)){

				grounded = true;
			}
		}
	}

	public virtual void OnCollisionStay(){

		if(!grounded){
			
			if(Physics.Raycast(t.position + Vector3.up * 0.25f, Vector3.down, 0.5f, 1)){
				
				grounded = true;
			}
		}
	}

	public virtual void OnCollisionExit(){

		if(grounded){
			grounded = false;
		}
	}

	public virtual void OnTriggerEnter(Collider c){

		if(!tTarget){

			if(c.CompareTag("Player")){
				tTarget = c.transform;
				GetComponent<SphereCollider>().radius = 4f;
			}
		}
	}
}
