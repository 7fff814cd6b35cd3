/*
 * Tests crates, doors, triggers, timed and hit-counting deactivators, guts, the runtime pool,
 * sprite looks, interpolation and the game manager, each in a scene built through World. Rec
 * records the last copy to wake and its last two fixed-step positions. Crate, Pool and Trigger
 * build live pieces, and each test moves time with Run.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : World
{
	class Rec : MonoBehaviour
	{
		public static Rec last;
		public Vector3 a, b;
		/// <summary>
		/// Set on wake, so after a prefab is spawned, last points to the newest copy.
		/// </summary>
		void Awake() => last = this;
		/// <summary>
		/// a takes the old b before b is updated, so they hold the previous and the latest
		/// fixed-step positions.
		/// </summary>
		void FixedUpdate() { a = b; b = transform.position; }
	}

	/// <summary>
	/// deadName matches the name of the broken-piece prefab that the crate test pools.
	/// </summary>
	static CrateScript Crate(float x, float z, bool explosive = false, GameObject loot = null) =>
		Live(Add<CrateScript>(Add<BoxCollider>(Make("Crate", new Vector3(x, 0, z))).gameObject, c => { c.deadName = "Breaked"; c.explosive = explosive; c.loot = loot; }));

	static MegaPoolRuntime Pool(GameObject prefab, int count) =>
		Live(Add<MegaPoolRuntime>(Make("Pool"), p => p.pooled = new[] { new RuntimePooled { prefab = Prefab(prefab), count = count } }));

	/// <summary>
	/// A trigger box at (x, 1, 0), with component T added and filled.
	/// </summary>
	static T Trigger<T>(float x, Action<T> fill = null) where T : Component =>
		Live(Add(Add<BoxCollider>(Make("Trigger", new Vector3(x, 1, 0)), b => b.isTrigger = true).gameObject, fill));

	[Fact]
	public void CratesBreakInTwoHitsDropLootAndExplosiveOnesBlast()
	{
		GameObject piece = Make("Breaked");
		Add<BreakedScript>(piece);
		for (int i = 0; i < 2; i++)
			Add<Rigidbody>(Add<BoxCollider>(Make("Plank", parent: piece, layer: 9)).gameObject);
		MegaPoolRuntime pool = Pool(piece, 3);
		GameObject fx = Make("Explode");
		Add<Effect>(fx, e => e.particle = Add<ParticleSystem>(fx));
		Live(Add<MegaEffectsPool>(Make("Effects"), m => m.pooled = new[] { new PEffect { prefab = Prefab(fx) } }));
		Rigidbody loot = Body("Ammo", default);
		Add<Rec>(loot.gameObject);
		// a stands far off at z 30; b is explosive at the origin; near and far are 3 and 6 away
		// from it; hidden sits behind the wall at x -3.
		CrateScript a = Crate(0, 30, loot: Prefab(loot.gameObject)), b = Crate(0, 0, true), near = Crate(3, 0), far = Crate(0, 6), hidden = Crate(-6, 0);
		Add<Rigidbody>(far.gameObject);
		Live(Add<BoxCollider>(Make("Wall", new Vector3(-3, 0, 0))));
		Run(0.1f);

		// One hit leaves the crate standing; the second breaks it.
		a.Damage(Vector3.forward);
		Assert.True(a.gameObject.activeSelf);
		a.Damage(Vector3.forward);
		Run(0.05f);
		Assert.False(a.gameObject.activeSelf);
		// The first piece handed out is at the last index, as the pool test shows.
		GameObject broken = pool.pooled[0].objs[2];
		Near(a.transform.position, broken.transform.position);
		Assert.All(broken.GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.velocity.magnitude > 3));
		Assert.True(Rec.last.transform.position.y > 0.1f);

		// The blast at the origin breaks near, takes far from 2 health to 1 and pushes it along z,
		// and leaves hidden behind the wall at 2.
		b.Damage(Vector3.zero);
		Run(0.1f);
		Assert.False(b.gameObject.activeSelf);
		Effect boom = MegaEffectsPool.instance.pooled[0].effect;
		Assert.True(boom.particle.isPlaying);
		Near(Vector3.zero, boom.transform.position);
		Assert.False(near.gameObject.activeSelf);
		Assert.Equal(1, far.health);
		Assert.True(far.GetComponent<Rigidbody>().velocity.z > 30);
		Assert.Equal(2, hidden.health);
	}

	[Fact]
	public void DoorsOpenCloseToggleAndRiseWhenHit()
	{
		GameObject d = Make("Door"), k = Make("Lock");
		Transform l = Make("L", Vector3.left, d).transform, r = Make("R", Vector3.right, d).transform;
		Transform la = Make("A", default, k).transform, lb = Make("B", default, k).transform;
		DoorScript door = Live(Add<DoorScript>(d, s => { s.tDoorL = l; s.tDoorR = r; }));
		SimpleDoorScript simple = Live(Add<SimpleDoorScript>(Add<AudioSource>(Make("Simple")).gameObject, s => s.offset = Vector3.up * 3));
		// lk starts open and shut does not, so shut's left leaf begins one unit forward.
		DoorLockScript lk = Live(Add<DoorLockScript>(k, s => { s.leftDoor = la; s.rightDoor = lb; s.open = true; }));
		GameObject k2 = Make("Shut");
		Transform sa = Make("A", default, k2).transform;
		DoorLockScript shut = Live(Add<DoorLockScript>(k2, s => { s.leftDoor = sa; s.rightDoor = Make("B", default, k2).transform; }));
		AutomaticDoorScript auto = Live(Add<AutomaticDoorScript>(Make("Auto")));
		Run(0.1f);
		Near(Vector3.forward, sa.localPosition);

		door.Open();
		simple.Open();
		// Hitting a lock toggles it: lk's leaf moves out to forward, shut's leaf moves back to
		// zero.
		lk.Damage(Vector3.forward);
		shut.Damage(Vector3.forward);
		auto.Damage(Vector3.forward);
		Run(1.6f);
		Near(Vector3.zero, sa.localPosition);
		// Opening slides the halves from ±1 to ±0.5.
		Near(new Vector3(0.5f, 0, 0), l.localPosition);
		Near(new Vector3(-0.5f, 0, 0), r.localPosition);
		Near(Vector3.up * 3, simple.transform.position);
		// The simple door's sound has stopped once it has risen 3 units.
		Assert.False(simple.audio.isPlaying);
		Near(Vector3.forward, la.localPosition);

		door.Close();
		simple.Close();
		// A second hit toggles lk back; the automatic door ends 3 units up.
		lk.Damage(Vector3.forward);
		auto.Damage(Vector3.forward);
		Run(5.5f);
		Near(Vector3.left, l.localPosition);
		Near(Vector3.zero, simple.transform.position);
		Near(Vector3.zero, la.localPosition);
		Near(Vector3.up * 3, auto.transform.position);
	}

	[Fact]
	public void TriggersMessageWakeCatchAndEndTheLevelByOrangeBoxes()
	{
		// Both scenes build nothing when loaded.
		SceneManager.AddScene("Level 2", () => { });
		SceneManager.AddScene("Message Screen", () => { });
		Live(Add<MegaManager>(Make("Manager"), m => m.fader = Add<CanvasGroup>(m.gameObject)));
		GameObject ui = Add<CanvasGroup>(Make("Messages")).gameObject;
		MessageUI msg = Live(Add<MessageUI>(Add<Text>(Make("Text", parent: ui)).gameObject));
		int woke = 0;
		Floor();
		PlayerController3D p = Player(new Vector3(0, 1, 0));
		Trigger<MessageTrigger>(10, m => m.text = "Hi");
		EnemyTrigger enemy = Trigger<EnemyTrigger>(20, e => e.e.AddListener(() => woke++));
		Trigger<BottomScript>(30, s => s.targetPos = Make("Spawn", new Vector3(0, 1, -20)).transform);
		Trigger<MegaPlayerTrigger>(40, t => t.loadLevel = "Level 2");
		// With 4 orange boxes the level trigger sends the player to "Message Screen"; with 5 it
		// loads "Level 2".
		p.orangeBoxes = 4;
		// Moves whichever player is current and runs 36 frames.
		void Go(float x) { PlayerController3D.instance.transform.position = new Vector3(x, 1, 0); Run(0.6f); }

		Go(10);
		Assert.Equal("Hi", msg.text.text);
		Assert.Equal(1, msg.cg.alpha);
		// The enemy trigger hides the message, fires its event once and turns itself off.
		Go(20);
		Assert.Equal(0, msg.cg.alpha);
		Assert.Equal(1, woke);
		Assert.False(enemy.gameObject.activeSelf);
		Go(30);
		Near(new Vector3(0, 1, -20), p.transform.position);
		Go(40);
		Assert.Equal("Message Screen", SceneManager.GetActiveScene().name);

		// After the scene load a new floor and player are built; Go moves the new instance.
		Floor();
		Player(new Vector3(0, 1, 0)).orangeBoxes = 5;
		Trigger<MegaPlayerTrigger>(40, t => t.loadLevel = "Level 2");
		Go(40);
		Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void DeactivatorsGoByTimeAndBy2DHitsAndGutsBoom()
	{
		GameObject g = Make("Guts");
		for (int i = 0; i < 4; i++) {
			// Four gibs at x 0, 2, 4 and 6, z 5.
			GameObject gib = Make("Gib", new Vector3(i * 2, 0.2f, 5), g);
			Add<SphereCollider>(gib, c => c.radius = 0.2f);
			Add<Rigidbody>(gib);
			Add<SpriteRenderer>(Make("Rend", parent: gib));
			Add<GutScript>(gib);
		}
		Live(Add<GutsScript>(g));
		Deactivator timed = Live(Add<Deactivator>(Make("Shell"), d => { d.byTime = true; d.lifeTime = 0.5f; }));
		Deactivator brick = Live(Add<Deactivator>(Add<BoxCollider2D>(Make("Brick")).gameObject, d => { d.byCollisions = true; d.maxCount = 2; }));
		Transform ball = Live(Add<BoxCollider2D>(Make("Ball", Vector3.right * 5))).transform;
		Run(0.1f);

		// Three frames after a boom at (0, 1, 0), every gib body is within 1.5 units of it.
		GutsScript.instance.Boom(Vector3.up);
		Run(0.05f);
		Assert.All(g.GetComponentsInChildren<Rigidbody>(), r => Assert.True((r.position - Vector3.up).magnitude < 1.5f));
		Run(0.2f);
		Assert.Contains(g.GetComponentsInChildren<GutScript>(), s => s.tRend.localRotation == Quaternion.Euler(0, 0, 90));

		// At 0.35 s the shell has not reached its 0.5 s life; at 0.65 s it is off.
		Assert.True(timed.gameObject.activeSelf);
		Run(0.3f);
		Assert.False(timed.gameObject.activeSelf);
		// Turned back on, it is still active 0.4 s later.
		timed.gameObject.SetActive(true);
		Run(0.4f);
		Assert.True(timed.gameObject.activeSelf);

		for (int i = 0; i < 5; i++) {
			// The ball alternates between x 0, on the brick, and x 5; the brick turns off only on
			// its third contact, at i = 4.
			ball.position = Vector3.right * (i % 2 * 5);
			Run(0.05f);
			Assert.Equal(i < 4, brick.gameObject.activeSelf);
		}
	}

	[Fact]
	public void MegaPoolRuntimeReusesInOrderOnceAllAreInUse()
	{
		MegaPoolRuntime pool = Pool(Make("Gib"), 3);
		foreach (int i in new[] { 2, 1, 0, 1, 2, 0 })
			Assert.Same(pool.pooled[0].objs[i], pool.GetObject("Gib", Vector3.up));
		// It makes no object of its own: an unknown name gives none.
		Assert.Null(pool.GetObject("None", Vector3.up));
	}

	[Fact]
	public void LooksAnimateFaceTheCameraRollAndDetach()
	{
		MegaUpdater.Reset();
		Live(Add<MegaUpdater>(Make("Updater")));
		Live(Add<Camera>(Make("Cam", Vector3.right * 10, tag: "MainCamera")));
		CameraFacingBillboard bb = Live(Add<CameraFacingBillboard>(Make("Sprite")));
		DollyScript dolly = Live(Add<DollyScript>(Make("Dolly"), s => s.dir = Vector3.forward));
		GameObject hand = Make("Hand", Vector3.right * 5);
		Transform bar = Add<CrowbarScript>(Make("Crowbar", Vector3.right, hand)).transform, gib = Add<Unparent>(Make("Gib", Vector3.up, hand)).transform;
		Live(hand.transform);
		// Eight sprites split into animations of frames 0 to 2, 3 to 5 (uninterrupted) and 6 to 7.
		Sprite[] s = Array.ConvertAll(new int[8], _ => new Sprite());
		int hits = 0;
		SpriteAnimator anim = Live(Add<SpriteAnimator>(Add<SpriteRenderer>(Make("Anim")).gameObject, a => {
			a.rend = a.GetComponent<SpriteRenderer>();
			a.animations = new[] { new SpriteAnimation { frames = s[..3], delay = 0.1f }, new SpriteAnimation { frames = s[3..6], delay = 0.1f, uninterrupted = true }, new SpriteAnimation { frames = s[6..], delay = 0.1f } };
			// The event fires on frame 1 of animation 1.
			a.e.animIndex = a.e.frameIndex = 1;
			a.e.animEvent.AddListener(() => hits++);
		}));

		// Nine frames at a 0.1 s delay reach frame 1.
		Run(0.15f);
		Assert.Same(s[1], anim.rend.sprite);
		anim.index = 1;
		Run(0.1f);
		Assert.Same(s[3], anim.rend.sprite);
		// Animation 1 is uninterrupted, so asking for 0 leaves it playing; it fires the event once
		// and then returns to s[0].
		anim.index = 0;
		Run(0.1f);
		Assert.Same(s[4], anim.rend.sprite);
		Assert.Equal(1, hits);
		Run(0.2f);
		Assert.Same(s[0], anim.rend.sprite);

		// The crowbar and the gib stay at their old world places when the hand moves.
		hand.transform.position = Vector3.zero;
		Run(0.45f);
		// The billboard's forward points along -x, away from the camera at x 10.
		Near(Vector3.left, bb.transform.forward);
		// After one second of run time in total, the dolly is one unit along its direction.
		Near(Vector3.forward, dolly.transform.position);
		Near(new Vector3(6, 0, 0), bar.position);
		Near(new Vector3(5, 1, 0), gib.position);
		anim.index = 2;
		Run(0.05f);
		Assert.Same(s[6], anim.rend.sprite);
		Run(0.1f);
		Assert.Same(s[7], anim.rend.sprite);
	}

	[Fact]
	public void InterpolatedObjectLandsBetweenItsLastTwoSteps()
	{
		GameObject g = Make("Rig");
		Add<Camera>(Make("Camera", parent: g));
		Add<InterpolatedTransform>(g);
		Add<MegaCamera2D>(g, c => { c.mode = 2; c.targetPos = Vector3.right * 10; });
		Add<InterpolatedTransformUpdater>(g);
		Rec rec = Live(Add<Rec>(g));
		Run(0.1f);
		// Frames are stepped until render time leads fixed time by 0.005 s, so the shown position
		// must fall strictly between the last two fixed steps.
		do PlayerLoop.Frame(); while (Time.time - Time.fixedTime < 0.005f);
		Assert.InRange(g.transform.position.x, rec.a.x + 1e-3f, rec.b.x - 1e-3f);
	}

	[Fact]
	public void GameManagerReloadsOnRAndEasesTimeWarpWithMusic()
	{
		Transform crate = null;
		// The builder runs on every load and sets crate to the newest one.
		SceneManager.AddScene("Level", () => {
			Live(Add<GameManager>(Make("Game")));
			crate = Live(Add<BoxCollider>(Make("Crate"))).transform;
		});
		SceneManager.LoadScene("Level");
		Run(0.1f);
		Transform first = crate;
		Press("R");
		// R reloads the scene: the old crate is destroyed and a new one is built.
		Assert.True(first == null && crate);

		AudioSource music = Add<AudioSource>(Make("Music"));
		Live(Add<MegaMusic>(music.gameObject));
		// The warp takes the time scale to 0.1, and fixedDeltaTime scales with it: 0.02 times 0.1
		// gives 0.002.
		GameManager.timeWarp = 0.5f;
		Run(0.3f);
		Assert.Equal(0.1f, Time.timeScale, 4);
		Assert.Equal(0.002f, Time.fixedDeltaTime, 5);
		Assert.InRange(music.pitch, 0.15f, 0.6f);
		// Two seconds later time, the fixed step and music pitch are all back to normal.
		Run(2);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0.02f, Time.fixedDeltaTime, 5);
		Assert.Equal(1, music.pitch, 2);
	}
}
