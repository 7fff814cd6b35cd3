/*
 * Builds small scenes of floor, player and enemies, advances simulated time with Run or with input
 * held through Press, then checks targets, health, positions and pooled objects. Each enemy comes
 * from Enemy<T>, which gives it an aggro trigger sphere, a body box raised one unit, a rigidbody,
 * an audio source and a sprite animator before the per-test fill sets its fields. Zombie and the
 * barnacle setup wire an animation clip's event to the attack method, so hits go through the
 * animator as in a level. Enemies get a target by reach, through a trigger's event, or by a direct
 * SetTarget call.
 */
using System;
using UnityEngine;
using Xunit;

public class EnemyTests : World
{
	[Fact]
	public void GroundEnemyTakesItsTargetAndDiesIntoItsCorpse()
	{
		Floor();
		// Two corpse copies are pooled because both enemies below die with deadName "Corpse"; the
		// end asserts both copies are in use and one stands where a died.
		MegaPoolRuntime pool = Live(Add<MegaPoolRuntime>(Make("Pool"), m => m.pooled = new[] { new RuntimePooled { prefab = Prefab(Make("Corpse")), count = 2 } }));
		PlayerController3D p = Player(new Vector3(0, 1, 0));
		// a stands 8 ahead with an aggro radius of 2, so its sphere ends at z 6 and the player at
		// the origin starts outside it; b is 10 to the side and only gets a target from the
		// trigger.
		GroundEnemy a = Enemy<GroundEnemy>(new Vector3(0, 0, 8), 2, 1, e => e.deadName = "Corpse");
		GroundEnemy b = Enemy<GroundEnemy>(new Vector3(10, 0, 0), 2, 1, e => e.deadName = "Corpse");
		// The trigger box is 2 wide around z 4, covering z 3 to 5 on the player's path; its event
		// feeds b.SetTarget, so b is aggroed there though it is far out of reach.
		Live(Add<EnemyTrigger>(Make("EnemyTrigger", new Vector3(0, 1, 4)), t => {
			Add<BoxCollider>(t.gameObject, c => { c.isTrigger = true; c.size = Vector3.one * 2; });
			t.e.AddListener(b.SetTarget);
		}));
		Run(0.2f);
		Assert.Null(a.tTarget);
		Assert.Null(b.tTarget);
		// Walking forward carries the player through the trigger box and into a's sphere, so both
		// enemies now hold the player's transform.
		Press("Vertical", 60);
		Assert.Equal(p.t, a.tTarget);
		Assert.Equal(p.t, b.tTarget);

		// Two hits leave a at 1 health and still active; the third disables it, and b is disabled
		// after a single Damage with a zero vector.
		a.Damage(Vector3.forward);
		a.Damage(Vector3.forward);
		Assert.Equal(1, a.health);
		Assert.True(a.gameObject.activeSelf);
		a.Damage(Vector3.forward);
		b.Damage(Vector3.zero);
		Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
		Assert.All(pool.pooled[0].objs, o => Assert.True(o.activeSelf));
		Assert.Contains(pool.pooled[0].objs, o => o.transform.position == a.transform.position);
	}

	[Fact]
	public void HeadcrabLeapsAtThePlayerAndBites()
	{
		Floor();
		PlayerController3D p = Player(new Vector3(0, 1, 0));
		// Its aggro radius of 8 already reaches the player 6 away, so it targets at once.
		Enemy<HeadcrabScript>(new Vector3(0, 0, 6), 8, 4, e => {
			e.GetComponent<Rigidbody>().mass = 3;
			e.attacks = new[] { new AudioClip() };
		});
		Run(2);
		Assert.True(p.health < 100);
	}

	[Fact]
	public void HeadcrabGivesUpAfterThreeMisses()
	{
		Floor();
		PlayerController3D p = Player(new Vector3(0, 1, 0));
		// A wall 10 wide and 4 high stands at z 3, between the headcrab at z 6 and the player;
		// after 8 more seconds the headcrab has dropped its target and the player is unhurt.
		Live(Add<BoxCollider>(Make("Wall", new Vector3(0, 2, 3)), c => c.size = new Vector3(10, 4, 0.5f)));
		HeadcrabScript h = Enemy<HeadcrabScript>(new Vector3(0, 0, 6), 8, 4, e => {
			e.GetComponent<Rigidbody>().mass = 3;
			e.attacks = new[] { new AudioClip() };
		});
		Run(0.5f);
		Assert.Equal(p.t, h.tTarget);
		Run(8);
		Assert.Null(h.tTarget);
		Assert.Equal(100, p.health);
	}

	[Fact]
	public void ZombieWalksUpAndHitsAndThrowsARestingThrowable()
	{
		Floor();
		PlayerController3D p = Player(new Vector3(0, 1, 0));
		// Zombies have an aggro radius of only 1.5, so both get their target through SetTarget
		// below; b at x 20 has the Throwable crate 2.5 units away.
		ZombieScript a = Zombie(new Vector3(0, 0, 10));
		ZombieScript b = Enemy<ZombieScript>(new Vector3(20, 0, 0), 1.5f, 3);
		Rigidbody crate = Live(Body("Crate", new Vector3(17.5f, 0.5f, 0), tag: "Throwable"));
		crate.mass = 3;
		a.SetTarget();
		b.SetTarget();
		Run(1);
		// After one second the crate is within 2.5 of the player while health is still full; a's
		// hit lands within the next 1.5 seconds and knocks the player back past z -0.2.
		Assert.True(Vector3.Distance(crate.position, p.t.position) < 2.5f);
		Assert.Equal(100, p.health);
		Run(1.5f);
		Assert.True(p.health < 100);
		Assert.True(p.t.position.z < -0.2f);

		// The effects pool with a Blood effect is in place before c is hit by the flying rock.
		Live(Add<MegaEffectsPool>(Make("Effects"), e => e.pooled = new[] { new PEffect { prefab = Prefab(Add<Effect>(Make("Blood")).gameObject) } }));
		ZombieScript c = Enemy<ZombieScript>(new Vector3(-20, 0, 0), 1.5f, 3);
		Rigidbody rock = Live(Body("Rock", new Vector3(-17, 1, 0), tag: "Throwable"));
		rock.mass = 3;
		// The rock starts 3 units from c and flies at it at 12 units a second, so it arrives after
		// about 0.25 s, inside the 0.5 s run, and leaves c at 2 health.
		rock.velocity = Vector3.left * 12;
		Run(0.5f);
		Assert.Equal(2, c.health);

		// A zombie that swings before it has walked hits along the line back to itself, no kill.
		PlayerLoop.Clear();
		Floor();
		p = Player(new Vector3(0, 1, 0));
		// Starting 3 ahead, the zombie swings before it has moved; the player loses 10 to 15
		// health, and this hit lights DamageUI panel 0 more than panel 1, the reverse of the (0,
		// 0, -30) hit in PlayerTests.
		Zombie(new Vector3(0, 0, 3)).SetTarget();
		Run(0.1f);
		Assert.InRange(p.health, 85, 90);
		Assert.True(DamageUI.instance.cgs[0].alpha > DamageUI.instance.cgs[1].alpha);

		// Its target gone while it walks to its throwable, it throws nothing when they meet.
		PlayerLoop.Clear();
		Floor();
		p = Player(new Vector3(0, 1, 0));
		c = Enemy<ZombieScript>(new Vector3(20, 0, 0), 1.5f, 3);
		rock = Live(Body("Rock", new Vector3(17.5f, 0.5f, 0), tag: "Throwable"));
		c.SetTarget();
		Run(0.1f);
		// After 0.1 s c has picked the rock 2.5 away as its throw target; disabling the player
		// then leaves it with no live target while it walks.
		Assert.Equal(rock.transform, c.throwTarget);
		p.gameObject.SetActive(false);
		Run(0.5f);
		// The rock is put 0.9 in front of c so they meet at once; a nearly still rock afterwards
		// shows nothing was thrown.
		rock.transform.position = new Vector3(c.t.position.x - 0.9f, 0.5f, 0);
		Run(0.2f);
		Assert.True(rock.velocity.magnitude < 1);
	}

	[Fact]
	public void HoundeyeBlastsEveryBodyInReachASecondLater()
	{
		Floor();
		PlayerController3D p = Player(new Vector3(0, 1, 0));
		Rigidbody near = Live(Body("Near", new Vector3(3, 0.5f, 6)));
		Rigidbody far = Live(Body("Far", new Vector3(0, 0.5f, 16)));
		// The houndeye at z 6 with aggro 8 reaches the player 6 away; near is 3 from it and far is
		// 10 from it.
		Enemy<HoundeyeScript>(new Vector3(0, 0, 6), 8, 3, e => {
			e.a = e.GetComponent<AudioSource>();
			e.attacks = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
		});
		// Nothing happens in the first 0.9 s; by 1.2 s the blast has hurt the player, pushed near
		// from x 3 past x 4 and left far at z 16 to three decimals.
		Run(0.9f);
		Assert.Equal(100, p.health);
		Run(0.3f);
		Assert.True(p.health < 100);
		Assert.True(near.position.x > 4);
		Assert.Equal(16, far.position.z, 3);
	}

	[Fact]
	public void BarnacleGrabsPullsChawsAndLetsGoWhenHit()
	{
		Floor();
		PlayerController3D p = Player(new Vector3(0, 1, -2));
		// The barnacle hangs at y 6; its trigger box, centred 3 below with height 6, spans y 0 to
		// 6 and half a unit around x and z 0, so the player walking from z -2 enters it.
		GameObject g = Make("Barnacle", new Vector3(0, 6, 0));
		Add<SphereCollider>(g);
		Add<BoxCollider>(g, c => { c.isTrigger = true; c.center = new Vector3(0, -3, 0); c.size = new Vector3(1, 6, 1); });
		Add<LineRenderer>(g);
		// Three clips make clip 1 exist; its event at frame 1 is wired to Chaw below.
		SpriteAnimator anim = Add<SpriteAnimator>(g, a => Clips(a, 3));
		BarnacleScript b = Live(Add<BarnacleScript>(g, s => {
			// Tongue point A sits at the barnacle and B one unit below it.
			s.tonguePointA = Make("A", parent: g).transform;
			s.tonguePointB = Make("B", Vector3.down, g).transform;
			anim.e.animIndex = 1;
			anim.e.frameIndex = 1;
			anim.e.animEvent.AddListener(s.Chaw);
		}));
		Press("Vertical", 20);
		Run(0.1f);
		Assert.Equal(p.t, b.tTarget);
		// Within 0.1 s the player is grabbed and down to 95; 1.5 s later they are pulled above y 3
		// and chawed further, and after Damage the barnacle lets go so they fall back under y 1.5.
		Assert.Equal(95, p.health);
		Run(1.5f);
		Assert.True(p.t.position.y > 3);
		Assert.True(p.health < 95);
		b.Damage(Vector3.up);
		Run(1.5f);
		Assert.Null(b.tTarget);
		Assert.True(p.t.position.y < 1.5f);
	}

	/// <summary>An enemy as a level holds it: aggro trigger first, body above the pivot, animator.</summary>
	static T Enemy<T>(Vector3 pos, float aggro, int clips, Action<T> fill = null) where T : GroundEnemy
	{
		GameObject g = Make(typeof(T).Name, pos);
		// The aggro sphere is the first collider, a trigger with the given radius; the solid box
		// is centred one unit up, so with height 2 it spans y 0 to 2 above the pivot.
		Add<SphereCollider>(g, c => { c.isTrigger = true; c.radius = aggro; });
		Add<BoxCollider>(g, c => { c.center = Vector3.up; c.size = new Vector3(1, 2, 1); });
		Add<Rigidbody>(g);
		Add<AudioSource>(g);
		Add<SpriteAnimator>(g, a => Clips(a, clips));
		// fill goes to Add with the new component, so fields set there are in place before Live is
		// called on it.
		return Live(Add<T>(g, fill));
	}

	/// <summary>A zombie whose swing clip calls Attack, as its animation event does in a level.</summary>
	static ZombieScript Zombie(Vector3 pos)
	{
		ZombieScript z = Enemy<ZombieScript>(pos, 1.5f, 3);
		// Clip 1 exists because Enemy made three clips; its frame-1 event calls Attack, so the
		// zombie's hits come from the animator.
		z.anim.e.animIndex = 1;
		z.anim.e.frameIndex = 1;
		z.anim.e.animEvent.AddListener(z.Attack);
		return z;
	}

	/// <summary>
	/// Gives the animator a new SpriteRenderer and n clips of two blank sprites each, so clip
	/// indices up to n - 1 and frames 0 and 1 exist.
	/// </summary>
	static void Clips(SpriteAnimator a, int n)
	{
		a.rend = Add<SpriteRenderer>(a.gameObject);
		a.animations = new SpriteAnimation[n];
		for (int i = 0; i < n; i++)
			a.animations[i] = new SpriteAnimation { frames = new[] { new Sprite(), new Sprite() } };
	}
}
