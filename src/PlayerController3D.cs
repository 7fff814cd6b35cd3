/*
 * A first-person rigidbody player. Update reads input, turns the body and camera, jumps, shoots
 * and cycles weapons, and gives E to leaving a vehicle first, then dropping, then using.
 * FixedUpdate turns the stored move into velocity, or drives the vehicle instead, and pulls any
 * carried body toward a point in front of the camera. Use calls an interactable in reach or picks
 * up its non-kinematic body, saving the values that Drop restores. Damage lowers health, reports
 * to DamageUI and HealthUI, and marks the player dead once.
 */
using UnityEngine;

public class PlayerController3D : MonoBehaviour, IDamageable<Vector3>{

	public static PlayerController3D instance;

	public Transform t;
	public Rigidbody rb;
	public Transform tCam;
	public AudioSource audio;
	public float health = 100;
	public int orangeBoxes;
	public Weapon[] weapons;
	public WeaponHand[] hands;

	public float speed = 6f;
	public float jumpSpeed = 5f;
	public float sensitivity = 2f;
	public float maxTilt = 80f;
	public float groundDist = 1.1f;
	public float reach = 3f;
	public float carryDist = 2f;
	public float throwSpeed = 15f;
	public float turnSpeed = 90f;

	[HideInInspector]
	public bool dead;

	Vector2 move;
	float tilt;
	Vector3 kick;
	Transform vehicle;
	Rigidbody carried;
	PickedObject picked = new PickedObject();

	void Awake(){

		instance = this;

		if(!t) t = transform;
		if(!rb) rb = GetComponent<Rigidbody>();
		if(!audio) audio = GetComponent<AudioSource>();
		// When tCam is unset, a Camera must exist on this object or below it.
		if(!tCam) tCam = GetComponentInChildren<Camera>().transform;
	}

	void Update(){

		foreach(WeaponHand h in hands){

			h.timer -= Time.deltaTime;
		}

		if(!dead){

			move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			t.Rotate(0, Input.GetAxis("Mouse X") * sensitivity, 0);
			// A positive Mouse Y lowers tilt, which pitches the camera up; the pitch is clamped to
			// ±80 degrees by default.
			tilt = Mathf.Clamp(tilt - Input.GetAxis("Mouse Y") * sensitivity, -maxTilt, maxTilt);

			// The ray runs down from the centre for groundDist; against a radius 1 sphere, 1.1
			// reaches 0.1 below its bottom.
			if(Input.GetButtonDown("Jump") && !vehicle && Physics.Raycast(t.position, Vector3.down, groundDist)){

				rb.velocity = new Vector3(rb.velocity.x, jumpSpeed, rb.velocity.z);
			}

			if(Input.GetKeyDown(KeyCode.E)){

				if(vehicle) LeaveTheVehicle();
				else if(carried) Drop();
				else Use();
			}

			if(carried){

				if(Input.GetButtonDown("Fire1")){

					Rigidbody r = carried;
					Drop();
					r.velocity = tCam.forward * throwSpeed;
				}
			}
			else if(Input.GetButton("Fire1")){

				Shoot();
			}

			float scroll = Input.GetAxis("Mouse ScrollWheel");

			if(scroll != 0){

				NextWeapon(scroll > 0 ? 1 : -1);
			}
		}

		// The recoil kick sits on top of the tilt and wears off.
		tCam.localEulerAngles = new Vector3(tilt, 0, 0) + kick;
		kick = Vector3.Lerp(kick, Vector3.zero, Time.deltaTime * 10f);
	}

	void FixedUpdate(){

		if(vehicle){

			vehicle.Rotate(0, move.x * turnSpeed * Time.fixedDeltaTime, 0);
			vehicle.position += vehicle.forward * (move.y * speed * Time.fixedDeltaTime);
		}
		else{

			// ClampMagnitude keeps diagonal input at the set speed: input (1, 1) has length 1.41
			// and is scaled to 1, giving 6 rather than 8.5. Keeping the vertical velocity leaves
			// gravity and jumps intact.
			Vector3 v = Vector3.ClampMagnitude(t.right * move.x + t.forward * move.y, 1f) * speed;
			rb.velocity = new Vector3(v.x, rb.velocity.y, v.z);
		}

		if(carried){

			// The velocity is ten times the gap, so a body 0.5 away moves at 5 units per second
			// and slows as it nears the hold point.
			carried.velocity = (tCam.position + tCam.forward * carryDist - carried.position) * 10f;
		}
	}

	void Shoot(){

		WeaponHand h = hands[0];
		Weapon w = weapons[h.weapon];

		// Zero bullets blocks the shot; a negative count is never decremented, so it fires without
		// limit.
		if(h.timer > 0 || w.bulletsCount == 0) return;

		h.timer = w.delay;

		if(w.bulletsCount > 0) w.bulletsCount--;

		if(HealthUI.instance) HealthUI.instance.SetAmmo(w.bulletsCount);

		bool hitAny = false;

		for(int i = 0; i < w.hits; i++){

			Vector3 dir = tCam.rotation * Quaternion.Euler(Random.Range(-w.spread, w.spread), Random.Range(-w.spread, w.spread), 0) * Vector3.forward;
			RaycastHit hit;

			if(Physics.Raycast(tCam.position, dir, out hit, w.dist)){

				hitAny = true;
				IDamageable<Vector3> d = hit.collider.GetComponent<IDamageable<Vector3>>();

				if(d != null) d.Damage(dir * w.impactMgt);

				if(hit.collider.attachedRigidbody) hit.collider.attachedRigidbody.AddForce(dir * w.impactMgt, ForceMode.Impulse);
			}
		}

		PlaySound(h.audio, hitAny && w.hitSound ? w.hitSound : w.shotSound);

		if(w.withMuzzle) h.muzzle.Play();

		kick += w.recoilAngles * w.recoilMgt;
	}

	void NextWeapon(int step){

		int i = hands[0].weapon;

		// At most weapons.Length - 1 other weapons are tried, wrapping in the step direction; if
		// none has been obtained, the current one stays.
		for(int n = 1; n < weapons.Length; n++){

			i = MegaHelp.IndexStep(i, weapons.Length, step);

			if(weapons[i].obtainded){

				SwitchWeapon(0, i);
				return;
			}
		}
	}

	public void SwitchWeapon(int hand, int weapon){

		if(!weapons[weapon].obtainded) return;

		hands[hand].weapon = weapon;
		hands[hand].rend.sprite = weapons[weapon].sprite;

		if(HealthUI.instance) HealthUI.instance.SetAmmo(weapons[weapon].bulletsCount);
	}

	void Use(){

		RaycastHit hit;

		if(Physics.Raycast(tCam.position, tCam.forward, out hit, reach)){

			IInteractable<PlayerController3D> i = hit.collider.GetComponent<IInteractable<PlayerController3D>>();
			Rigidbody r = hit.collider.attachedRigidbody;

			if(i != null) i.Interact(this);
			else if(r && !r.isKinematic) PickUp(r);
		}
	}

	void PickUp(Rigidbody r){

		carried = r;
		// Update calls Use only when nothing is carried, so the saved values always belong to the
		// one body being held.
		picked.mass = r.mass;
		picked.drag = r.drag;
		picked.angularDrag = r.angularDrag;
		picked.layer = r.gameObject.layer;

		// Layer 2 (Ignore Raycast) keeps it out of the enemies' and the player's rays.
		r.mass = 0.1f;
		r.drag = 10f;
		r.angularDrag = 10f;
		r.gameObject.layer = 2;
	}

	void Drop(){

		carried.mass = picked.mass;
		carried.drag = picked.drag;
		carried.angularDrag = picked.angularDrag;
		carried.gameObject.layer = picked.layer;
		carried = null;
	}

	public void EnterTheVehicle(GameObject v){

		if(carried) Drop();

		vehicle = v.transform;
		// A kinematic body ignores physics while it is parented, and FixedUpdate moves the
		// vehicle's transform directly.
		rb.isKinematic = true;
		t.SetParent(vehicle);
	}

	void LeaveTheVehicle(){

		t.SetParent(null);
		rb.isKinematic = false;
		vehicle = null;
	}

	public void PlaySound(AudioSource a, AudioClip c){

		if(a.isPlaying){

			a.Stop();
		}

		a.clip = c;
		a.Play();
	}

	public void SetHealth(int h){

		health = h;

		if(HealthUI.instance) HealthUI.instance.SetHealth(health);
	}

	public void Damage(Vector3 dir){

		// A zero vector kills at once and shows damage with no direction.
		if(dir == Vector3.zero){

			health = 0;

			if(DamageUI.instance) DamageUI.instance.ShowDamage();
		}
		else{

			// For dir (0, 0, -5) on a player facing +z, health drops by 5; f is -5 and r is 0, so
			// the vector is (0, 5, 0, 0), the behind slot.
			health = Mathf.Max(0, health - dir.magnitude);

			float f = Vector3.Dot(dir, t.forward);
			float r = Vector3.Dot(dir, t.right);

			if(DamageUI.instance) DamageUI.instance.ShowDamage(new Vector4(Mathf.Max(f, 0), Mathf.Max(-f, 0), Mathf.Max(-r, 0), Mathf.Max(r, 0)));
		}

		if(HealthUI.instance) HealthUI.instance.SetHealth(health);

		if(health <= 0 && !dead){

			dead = true;
			move = Vector2.zero;

			if(carried) Drop();
		}
	}
}
