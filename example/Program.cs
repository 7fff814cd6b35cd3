/*
 * Runs the game without a screen. Main registers three scenes whose builders create their objects
 * as a scene load would, loads the first scene, then reads lines from standard input. Each line
 * gives a frame count and the inputs to hold for those frames; after running them, Main releases
 * everything and prints one status line with the scene, player position, HUD texts, message and
 * focused menu. The builders rely on Make leaving every root inactive, so Add fills each
 * component's fields before Live activates the root and its Awake and OnEnable run. Ui records
 * every menu in a static list that Status searches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: registers the scenes, built in code as a scene load would build them,
/// loads scene 0, then runs frames for the input lines read from standard input.
/// </summary>
static class Program {
	/// <summary>
	/// Ui fills this list and nothing clears it, so after Main Menu loads again it still holds the
	/// menus from the earlier load; Status tests each entry as an object before reading it.
	/// </summary>
	static readonly List<MegaUI> menus = new List<MegaUI>();

	static void Main() {
		SceneManager.AddScene("Main Menu", MainMenu);
		SceneManager.AddScene("Level", Level);
		SceneManager.AddScene("Message Screen", MessageScreen);
		// LoadScene only marks the scene as pending; this first Frame builds it at the frame's
		// end, so its objects start on the following frame.
		SceneManager.LoadScene(0);
		PlayerLoop.Frame();
		for (string line; (line = Console.ReadLine()) != null;) {
			// A line such as "30 Vertical Mouse_X=0.5" holds Vertical at 1 and "Mouse X" at 0.5
			// for 30 frames, since underscores stand for spaces in input names; blank lines and
			// lines starting with # are skipped.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			for (int i = 1; i < words.Length; i++) {
				string[] input = words[i].Split('=');
				// The invariant culture makes "0.5" parse the same under any locale; a name
				// without "=" is held at 1.
				Input.Hold(input[0].Replace('_', ' '), input.Length > 1 ? float.Parse(input[1], CultureInfo.InvariantCulture) : 1);
			}
			// A first word that is not an integer makes int.Parse throw, which ends the run.
			PlayerLoop.Frame(int.Parse(words[0]));
			// Releasing clears the previous-frame record too, so a button listed again on the next
			// line counts as a fresh press.
			Input.ReleaseAll();
			Console.WriteLine(Status());
		}
	}

	static string Status() {
		PlayerController3D p = PlayerController3D.instance;
		HealthUI hud = HealthUI.instance;
		// Menus are searched in creation order and the first focused one is reported; the item
		// comes from that menu's selected index.
		MegaUI ui = menus.Find(m => m && m.focused);
		MegaMenu menu = ui as MegaMenu;
		return "scene=" + SceneManager.GetActiveScene().name + " pos=" + (p ? p.transform.position.ToString() : "-")
			+ " health=" + (hud ? hud.health.text : "-") + " ammo=" + (hud ? hud.ammo.text : "-")
			+ " message=" + (MessageUI.instance ? "\"" + MessageUI.instance.text.text + "\"" : "-")
			+ " menu=" + (ui ? ui.name : "-") + " item=" + (menu ? menu.items[menu.selected].name : "-");
	}

	static void MainMenu() {
		GameObject manager = Make("MegaManager");
		// The fader starts fully clear; MegaManager.Loading raises it to 1 before a load and
		// lowers it back after.
		Add<MegaManager>(manager, m => m.fader = Add<CanvasGroup>(Make("Fader", parent: manager), c => c.alpha = 0));
		Live(manager.transform);

		GameObject canvas = Make("Canvas");
		Add<RectTransform>(canvas);
		Add<MegaInput>(canvas);
		Add<AudioSource>(canvas);
		Add<MegaSounds>(canvas, s => { s.accept = Blank<AudioClip>("Accept"); s.next = Blank<AudioClip>("Next"); });
		MegaMenu main = Ui<MegaMenu>("Main", canvas), options = Ui<MegaMenu>("Options", canvas);
		// The splash screen starts as the only focused menu and passes focus to main.
		Ui<MegaSplashScreen>("Splash", canvas, s => { s.focused = true; s.nextMenu = main; });
		// Start keeps the default item type; its link is the scene name the load uses when
		// loadLevel is set.
		main.items = new[] {
			Item(main, "Start", i => { i.loadLevel = true; i.link = "Level"; }),
			Item(main, "Options", i => { i.type = MegaMenuItem.MegaItemType.Menu; i.nextMenu = options; }),
			Item(main, "Website", i => { i.type = MegaMenuItem.MegaItemType.URL; i.link = "https://example.com"; })
		};
		options.previousMenu = main;
		options.items = new[] { Value(options, "Fullscreen", MegaValue.ValueType.Toggle, "fullScreen"), Value(options, "Volume", MegaValue.ValueType.Slider, "Volume") };
		// The canvas goes live last, once every menu, item and link is in place.
		Live(canvas.transform);
	}

	static void Level() {
		// The floor is 1 thick and centred at y -0.5, so its top is at y 0, where the other
		// objects rest.
		Live(Add<BoxCollider>(Make("Floor", new Vector3(0, -0.5f, 0)), b => b.size = new Vector3(100, 1, 100)));

		// Pieces, explode and corpse are never passed to Live; the pools receive them through
		// Prefab.
		GameObject pieces = Make("Crate Pieces"), explode = Make("Explode"), corpse = Make("Headcrab Corpse"), game = Make("Game");
		Add<BreakedScript>(pieces);
		for (int i = 0; i < 2; i++)
			Add<Rigidbody>(Make("Piece", parent: pieces), r => Add<BoxCollider>(r.gameObject, b => b.size = Vector3.one * 0.3f));
		Add<Effect>(explode, e => { e.audio = Add<AudioSource>(explode); e.particle = Add<ParticleSystem>(explode); });
		Add<SpriteRenderer>(corpse, r => r.sprite = Blank<Sprite>("Headcrab Corpse"));
		Add<GameManager>(game);
		Add<MegaUpdater>(game);
		Add<MegaEffectsPool>(game, p => p.pooled = new[] { new PEffect { prefab = Prefab(explode) } });
		// The pieces and corpse templates carry the same names that the crates' and the headcrab's
		// deadName hold below.
		Add<MegaPoolRuntime>(game, p => p.pooled = new[] { new RuntimePooled { prefab = Prefab(pieces), count = 2 }, new RuntimePooled { prefab = Prefab(corpse), count = 1 } });
		Live(game.transform);

		GameObject hud = Make("HUD"), message = Make("Message", parent: hud);
		Add<HealthUI>(hud, h => { h.health = Label("Health", hud); h.ammo = Label("Ammo", hud); });
		// The four groups are in the same order as the components of the vector that
		// PlayerController3D.Damage sends: ahead, behind, left, right.
		Add<DamageUI>(hud, d => d.cgs = Array.ConvertAll(new[] { "Up", "Down", "Left", "Right" }, n => Add<CanvasGroup>(Make(n, parent: hud), c => c.alpha = 0)));
		Add<CanvasGroup>(message);
		Add<Text>(message);
		Add<MessageUI>(message, m => m.messages = new[] { "Break the crate, then find the health kit" });
		// The HUD root is active before the player setup calls below, and those calls update the
		// HUD only when HealthUI.instance tests true.
		Live(hud.transform);

		// The player's centre is at y 1 and its sphere has radius 1, so it rests on the floor; the
		// camera sits at y 1.5 and the hand 1 unit ahead of the camera.
		GameObject player = Make("Player", Vector3.up), cam = Make("Camera", new Vector3(0, 0.5f, 0), player), hand = Make("Hand", Vector3.forward, cam);
		player.layer = 8;
		player.tag = "Player";
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		Add<SphereCollider>(player, c => c.radius = 1);
		Add<Rigidbody>(player);
		Add<AudioSource>(player);
		// Live activates the player only after weapons and hands are set, so Awake sees them and
		// fills the remaining references from the player and its child camera.
		PlayerController3D p = Live(Add<PlayerController3D>(player, c => {
			c.weapons = new[] {
				new Weapon { obtainded = true, sprite = Blank<Sprite>("Pistol"), shotSound = Blank<AudioClip>("Shot"), dist = 50, impactMgt = 5, delay = 0.5f, hits = 1, withMuzzle = true, bulletsCount = 12 },
				new Weapon { sprite = Blank<Sprite>("Shotgun"), shotSound = Blank<AudioClip>("Blast"), dist = 20, impactMgt = 2, delay = 1, hits = 6, spread = 5 }
			};
			c.hands = new[] { new WeaponHand { t = hand.transform, rend = Add<SpriteRenderer>(hand), audio = Add<AudioSource>(hand), muzzle = Add<ParticleSystem>(hand) } };
		}));
		// SwitchWeapon(0, 0) puts the pistol's sprite on the hand and shows its 12 rounds.
		p.SetHealth(50);
		p.SwitchWeapon(0, 0);

		// A size-2 box centred at y 1 rests on the floor.
		Thing<CrateScript>("Crate", new Vector3(0, 1, 7), c => c.deadName = "Crate Pieces", 2);
		Thing<CrateScript>("Explosive Crate", new Vector3(5, 1, 9), c => { c.deadName = "Crate Pieces"; c.explosive = true; }, 2);
		Thing<AmmoScript>("Ammo", new Vector3(-3, 0.5f, 5), a => { a.weaponIndex = 1; a.ammoCount = 8; a.sound = Blank<AudioClip>("Pickup"); });
		// The kit's y of 1.5 is the camera's height, so a level Use ray, with a default reach of
		// 3, can meet it.
		Thing<HealthKitScript>("Health Kit", new Vector3(0, 1.5f, 11), k => k.sound = Blank<AudioClip>("Pickup"));
		Thing<SecretScript>("Orange Box", new Vector3(3, 0.5f, 5), s => s.sound = Blank<AudioClip>("Secret"));
		Thing<MessageTrigger>("Message Trigger", new Vector3(0, 1, 9.5f), m => m.text = "Press E to use the health kit", trigger: true);
		Thing<MegaPlayerTrigger>("Exit", new Vector3(0, 1, 16), t => t.loadLevel = "Main Menu", trigger: true);

		GameObject crab = Make("Headcrab", new Vector3(-8, 0.5f, 16)), sprite = Make("Sprite", parent: crab);
		Add<SphereCollider>(crab, c => { c.isTrigger = true; c.radius = 2; });
		Add<BoxCollider>(crab, b => b.size = Vector3.one * 0.5f);
		Add<Rigidbody>(crab, r => r.mass = 3);
		Add<AudioSource>(crab);
		Add<CameraFacingBillboard>(sprite);
		Add<SpriteAnimator>(crab, a => {
			a.rend = Add<SpriteRenderer>(sprite);
			a.animations = Array.ConvertAll(new[] { "Idle", "Jump", "Hurt", "Dead" }, n => new SpriteAnimation { frames = new[] { Blank<Sprite>(n) } });
		});
		// The headcrab root goes live last, after its colliders, sprite renderer and animations
		// exist.
		Live(Add<HeadcrabScript>(crab, h => { h.deadName = "Headcrab Corpse"; h.attacks = new[] { Blank<AudioClip>("Bite") }; }));
	}

	static void MessageScreen() {
		GameObject screen = Make("Message Screen");
		Live(Add<MessageScreenManager>(screen, m => m.cgs = Array.ConvertAll(new[] { "Title", "Not Enough Orange Boxes", "Thanks" }, n => Add<CanvasGroup>(Label(n, screen).gameObject))));
	}

	static GameObject Make(string name, Vector3 pos = default, GameObject parent = null) {
		GameObject g = new GameObject(name);
		// Only roots are deactivated; a child stays active itself but is inactive in the hierarchy
		// until its root goes live.
		if (parent)
			g.transform.SetParent(parent.transform, false);
		else
			g.SetActive(false);
		g.transform.localPosition = pos;
		return g;
	}

	static T Add<T>(GameObject g, Action<T> fill = null) where T : Component {
		T c = g.AddComponent<T>();
		// Fill runs right after AddComponent, while the root is still inactive.
		fill?.Invoke(c);
		return c;
	}

	/// <summary>The root goes live, as at the end of a scene load.</summary>
	static T Live<T>(T c) where T : Component {
		c.transform.root.gameObject.SetActive(true);
		return c;
	}

	static GameObject Prefab(GameObject g) {
		g.MakePrefab().SetActive(true);
		return g;
	}

	static T Blank<T>(string name) where T : UnityEngine.Object, new() {
		return new T { name = name };
	}

	/// <summary>A live root with a box collider and the script.</summary>
	static T Thing<T>(string name, Vector3 pos, Action<T> fill, float size = 1, bool trigger = false) where T : Component {
		GameObject g = Make(name, pos);
		// The collider is a cube with edge size, made a trigger on request; with the default edge
		// of 1, a centre at y 0.5 rests on the floor.
		Add<BoxCollider>(g, b => { b.size = Vector3.one * size; b.isTrigger = trigger; });
		return Live(Add(g, fill));
	}

	static Text Label(string name, GameObject parent) {
		GameObject g = Make(name, parent: parent);
		Add<RectTransform>(g);
		return Add<Text>(g, t => t.text = name);
	}

	static T Ui<T>(string name, GameObject canvas, Action<T> fill = null) where T : MegaUI {
		GameObject g = Make(name, parent: canvas);
		Add<RectTransform>(g);
		T ui = Add(g, fill);
		menus.Add(ui);
		return ui;
	}

	static MegaMenuItem Item(MegaMenu menu, string name, Action<MegaMenuItem> fill = null) {
		// The label is a child of the menu's object, and its text is the item name.
		MegaMenuItem item = new MegaMenuItem { name = name, text = Label(name, menu.gameObject) };
		fill?.Invoke(item);
		return item;
	}

	static MegaMenuItem Value(MegaMenu menu, string name, MegaValue.ValueType type, string prefs) {
		MegaMenuItem item = Item(menu, name, i => i.type = MegaMenuItem.MegaItemType.MegaValue);
		// The value object hangs under the item's label and has a Content child; prefs names the
		// key the value uses.
		GameObject v = Make("Value", parent: item.text.gameObject);
		Add<RectTransform>(v);
		Add<RectTransform>(Make("Content", parent: v));
		item.megaValue = Add<MegaValue>(v, m => { m.type = type; m.prefs = prefs; });
		return item;
	}
}
