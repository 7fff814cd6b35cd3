/*
 * Gives every test a shared way to build scenes in code and drive simulated time. Because xUnit
 * makes a new test class instance per test, the constructor clears the player loop before each
 * one. Make leaves each new root inactive, Add fills components while they sleep, and Live wakes
 * the whole tree at once. Floor, Body and Player assemble common level pieces on top of these
 * steps, and Run turns seconds into frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes in code as a scene load does: a root is filled while inactive, then goes live.
/// </summary>
public abstract class World
{
	protected World()
	{
		PlayerLoop.Clear();
	}

	public static GameObject Make(string name, Vector3 pos = default, GameObject parent = null, int layer = 0, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { layer = layer, tag = tag };
		// A child keeps its own active flag and follows its parent; only a root is switched off,
		// so nothing wakes before Live.
		if (parent)
			g.transform.SetParent(parent.transform, false);
		else
			g.SetActive(false);
		// Set after parenting, so pos is relative to the parent, if there is one.
		g.transform.localPosition = pos;
		return g;
	}

	public static T Add<T>(GameObject g, Action<T> fill = null) where T : Component
	{
		T c = g.AddComponent<T>();
		// The fill runs before the component wakes, because its root is still inactive.
		fill?.Invoke(c);
		return c;
	}

	public static T Live<T>(T c) where T : Component
	{
		// Activating the topmost root wakes the whole tree, even when c sits on a child.
		c.transform.root.gameObject.SetActive(true);
		return c;
	}

	public static void Run(float seconds)
	{
		// Sixty frames per simulated second, rounded: 0.05 s gives 3 frames, 0.15 s gives 9.
		PlayerLoop.Frame(Mathf.RoundToInt(seconds * 60));
	}

	public static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f)
	{
		// Passes only when the distance is strictly below within; the failure message shows both
		// vectors.
		Assert.True((expected - actual).magnitude < within, expected + " != " + actual);
	}

	public static void Press(string input, int frames = 1, float value = 1)
	{
		// The input stays held for the given number of frames, then is released.
		Input.Hold(input, value);
		PlayerLoop.Frame(frames);
		Input.Release(input);
	}

	public static BoxCollider Floor()
	{
		// A 1 unit thick slab centred at y -0.5, so its top is at y 0.
		return Live(Add<BoxCollider>(Make("Floor", new Vector3(0, -0.5f, 0)), b => b.size = new Vector3(200, 1, 200)));
	}

	public static GameObject Prefab(GameObject g)
	{
		g.MakePrefab();
		// Unlike other roots, the prefab object is left active.
		g.SetActive(true);
		return g;
	}

	/// <summary>A body with a collider, on the floor's layer unless told.</summary>
	public static Rigidbody Body(string name, Vector3 pos, float radius = 0.5f, int layer = 0, string tag = "Untagged")
	{
		// The body's root stays inactive; callers make it live or turn it into a prefab.
		GameObject g = Make(name, pos, layer: layer, tag: tag);
		Add<SphereCollider>(g, c => c.radius = radius);
		return Add<Rigidbody>(g);
	}

	/// <summary>The player as a level holds it: body, child camera, a hand, HUD.</summary>
	public static PlayerController3D Player(Vector3 pos)
	{
		GameObject hud = Make("HUD");
		Add<HealthUI>(hud, h => {
			h.health = Add<Text>(Make("Health", parent: hud));
			h.ammo = Add<Text>(Make("Ammo", parent: hud));
		});
		Add<DamageUI>(hud, d => d.cgs = new[] { Cg(hud), Cg(hud), Cg(hud), Cg(hud) });
		// The HUD goes live before the player is built.
		Live(hud.transform);

		// Radius 1, layer 8, tagged "Player".
		Rigidbody rb = Body("Player", pos, 1, 8, "Player");
		Add<AudioSource>(rb.gameObject);
		GameObject cam = Make("Camera", new Vector3(0, 0.5f, 0), rb.gameObject, tag: "MainCamera");
		Add<Camera>(cam);
		GameObject hand = Make("Hand", Vector3.forward, cam);
		return Live(Add<PlayerController3D>(rb.gameObject, p => {
			// Only the pistol starts obtained; the shotgun fires six hits with a spread.
			p.weapons = new[] {
				new Weapon { obtainded = true, sprite = new Sprite { name = "Pistol" }, dist = 50, impactMgt = 5, delay = 0.5f, hits = 1, bulletsCount = 3, withMuzzle = true, recoilMgt = 1, recoilAngles = new Vector3(-5, 0, 0) },
				new Weapon { sprite = new Sprite { name = "Shotgun" }, dist = 20, impactMgt = 2, delay = 1, hits = 6, spread = 5 }
			};
			p.hands = new[] { new WeaponHand { t = hand.transform, rend = Add<SpriteRenderer>(hand), audio = Add<AudioSource>(hand), muzzle = Add<ParticleSystem>(hand) } };
		}));
	}

	static CanvasGroup Cg(GameObject parent)
	{
		return Add<CanvasGroup>(Make("Side", parent: parent));
	}
}
