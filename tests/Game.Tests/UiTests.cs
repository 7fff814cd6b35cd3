/*
 * Tests menu value rows, the typed and fading message box, and the 2D camera rig with a pool and
 * spawner working at its edge. Value and Rig build each setup under an inactive root and fill
 * every field before Live wakes it, as a scene load would. Each test then moves time with Run,
 * sixty frames per simulated second, and checks text, prefs, screen settings, camera pose and
 * spawned objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : World
{
	/// <summary>A value row as a menu holds it: a labelled parent, the value, its "Content".</summary>
	static MegaValue Value(MegaValue.ValueType type, string prefs, params string[] names)
	{
		// The row root stays inactive until Live, so MegaValue already has its type, prefs key and
		// items when it wakes.
		GameObject row = Make("Row");
		Add<RectTransform>(row);
		Add<Text>(row, x => x.fontSize = 10);
		GameObject v = Make("Value", parent: row);
		Add<RectTransform>(v);
		Add<RectTransform>(Make("Content", parent: v));
		// Each name becomes a MenuListItem with only its name set.
		return Live(Add<MegaValue>(v, m => { m.type = type; m.prefs = prefs; m.items = names.Select(n => new MenuListItem { name = n }).ToArray(); }));
	}

	/// <summary>The 2D rig: its own BoxCollider2D, a child camera, seen from 10 back.</summary>
	static MegaCamera2D Rig(MegaCamera2D_Limits limits = null)
	{
		// With no limits given, startLimits is null.
		GameObject g = Make("Rig");
		Add<BoxCollider2D>(g);
		Add<Camera>(Make("Camera", parent: g));
		return Live(Add<MegaCamera2D>(g, m => { m.targetPosOffset = new Vector3(0, 0, -10); m.startLimits = limits; }));
	}

	[Fact]
	public void ValuesShowStepAndApplyTheirSettings()
	{
		// Moving the Difficulty row makes this rig's tTargets and targetPosOffset follow the row's
		// viewpoint; the end of the test checks both.
		MegaCamera2D rig = Rig();
		// The prefs are stored before the rows go live; the rows show these stored values once
		// they wake.
		PlayerPrefs.SetInt("Volume", 37);
		PlayerPrefs.SetInt("Difficulty", 7);
		MegaValue full = Value(MegaValue.ValueType.Toggle, "fullScreen");
		MegaValue sync = Value(MegaValue.ValueType.Toggle, "vSyncCount");
		MegaValue vol = Value(MegaValue.ValueType.Slider, "Volume");
		// The stored 7 is outside the three names, yet the row shows the third, "Easy", at index
		// 2.
		MegaValue diff = Value(MegaValue.ValueType.Custom, "Difficulty", "Normal", "Hard", "Easy");
		Transform[] spots = { Make("A").transform, Make("B").transform, Make("C").transform };
		// The viewpoint sits at (1, 2, -8) and lists three spots; the row's index picks one of
		// them.
		diff.viewPoint = Live(Add<MegaCameraViewPoint>(Make("View", new Vector3(1, 2, -8)), p => { p.t = p.transform; p.tTargets = spots; }));
		Run(0.1f);

		Assert.Equal("On", full.items[full.index].txt.text);
		Assert.Equal("37%", vol.items[vol.index].txt.text);
		Assert.Equal("Easy", diff.items[diff.index].txt.text);
		// Item objects are created under the row's "Content" child.
		Assert.Equal(diff.tContent, diff.items[2].t.parent);
		Assert.Equal(60, diff.t.sizeDelta.x);

		// Full screen starts "On", so Accept turns it off.
		full.Accept();
		sync.Next(-1);
		vol.Next(1);
		// Difficulty index 2 minus one gives 1; that is saved to prefs and picks spots[1] for the
		// camera.
		diff.Next(-1);
		Assert.False(Screen.fullScreen);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(38, PlayerPrefs.GetInt("Volume"));
		Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
		Assert.Equal(new[] { spots[1] }, rig.tTargets);
		// The rig's offset becomes the viewpoint's position.
		Assert.Equal(new Vector3(1, 2, -8), rig.targetPosOffset);
	}

	[Fact]
	public void MessagesTypeAndFade()
	{
		GameObject ui = Make("Message");
		CanvasGroup cg = Add<CanvasGroup>(ui, c => c.alpha = 0);
		// A "/" in a message shows as a line break, so "Hi /you" reads "Hi \nyou", eight
		// characters.
		MessageUI m = Add<MessageUI>(Make("Text", parent: ui), x => { x.typing = true; x.messages = new[] { "Hi /you" }; });
		// The Text is added after MessageUI's fill, but the root is still inactive, so it exists
		// before either wakes.
		Add<Text>(m.gameObject);
		Live(ui.transform);

		// After 42 frames the group has faded in fully while typing is still on a short, non-empty
		// prefix.
		Run(0.7f);
		Assert.Equal(1, cg.alpha);
		Assert.True(m.text.text.Length is > 0 and < 7 && "Hi \nyou".StartsWith(m.text.text));
		Run(1);
		Assert.Equal("Hi \nyou", m.text.text);

		// Message shows new text; FadeOut then takes the group back to alpha 0 within 0.6 s.
		m.Message("Hello");
		Run(0.6f);
		Assert.Equal(1, cg.alpha);
		m.FadeOut();
		Run(0.6f);
		Assert.Equal(0, cg.alpha);

		// FastMessage fades out by itself: alpha is still 1 at 1.2 s and 0 one second later.
		m.FastMessage("Fast");
		Run(1.2f);
		Assert.Equal("Fast", m.text.text);
		Assert.Equal(1, cg.alpha);
		Run(1);
		Assert.Equal(0, cg.alpha);
	}

	[Fact]
	public void CameraFollowsScrollsHoldsAndSpawnsOnItsEdge()
	{
		MegaCamera2D_Limits limits = Add<MegaCamera2D_Limits>(Make("Limits"), l => l.posB = new Vector3(100, 20));
		Transform target = Make("Target", new Vector3(30, 0, 0)).transform;
		MegaCamera2D rig = Rig(limits);
		rig.AddTargetTransform(target);
		// The y the camera is expected to settle at over the limits.
		float bottom = 11.547f / 2;

		Run(3);
		Near(new Vector3(30, bottom, -10), rig.t.position, 0.01f);
		Near(new Vector2(21.526f, 12.547f), rig.clldr.size, 0.01f);

		// Scrolling mode with a direction of (2, 0) carries the camera from x 30 to about 32 in
		// one second.
		limits.mode = 1;
		limits.scrollDir = new Vector2(2, 0);
		limits.SetLimits();
		Run(1);
		Assert.InRange(rig.t.position.x, 31.5f, 32.1f);

		// In fixed position mode the camera ends back at x 30 and does not follow the target to
		// 60.
		rig.FixedPosMode();
		target.position = new Vector3(60, 0, 0);
		Run(3);
		Near(new Vector3(30, bottom, -10), rig.t.position, 0.01f);
		// A shake turns the child camera within one frame and decays to shakeMin within 0.6 s.
		rig.shakeMgt = 5;
		PlayerLoop.Frame();
		Assert.NotEqual(Quaternion.identity, rig.tCam.localRotation);
		Run(0.6f);
		Assert.Equal(rig.shakeMin, rig.shakeMgt);

		GameObject bat = Prefab(Make("Bat"));
		// The pool creates both copies of the prefab at once, inactive.
		Live(Add<MegaPool>(Make("Pool"), p => p.objects = new[] { new PooledObject { prefab = bat, count = 2 } }));
		Assert.Equal(2, MegaPool.pooled[0].objs.Count(o => !o.activeSelf));
		// Position type 1 places each spawn at the camera's right edge, x 30 plus half the frustum
		// width, at a y within the view.
		MegaSpawn spawn = Live(Add<MegaSpawn>(Make("Spawn"), s => { s.spawnOnStart = true; s.objects = new[] { new SpawnObject { megaPoolName = "Bat", spawnPosType = 1, count = 3 } }; }));
		Run(1.7f);
		Assert.Equal(2, spawn.cached.Count);
		Assert.All(spawn.cached, o => {
			Assert.True(o.activeSelf);
			Assert.Equal(30 + rig.frustumWidth / 2, o.transform.position.x, 2);
			Assert.InRange(o.transform.position.y, 0, 2 * bottom);
		});
		// The third finds the pool in use and is not kept; the wave ends once both are gone.
		Run(1);
		// Turning off every pooled object ends the wave, and the spawner's cache empties.
		foreach (GameObject o in MegaPool.pooled[0].objs)
			o.SetActive(false);
		Run(0.3f);
		Assert.Empty(spawn.cached);
	}
}
