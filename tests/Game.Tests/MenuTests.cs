/*
 * Exercises the menu scenes through SceneManager: Scenes registers "Main Menu", built by MainMenu,
 * and "Level", which only records the fader's alpha, then loads scene 0 and runs half a second.
 * MainMenu makes a MegaManager, then a canvas with input, sounds, a focused splash and two menus
 * stacked 200 apart, plus a MegaAlign given the canvas and all three menu rects. Tap presses an
 * input for one step and runs one more frame. The message screen and cutscene tests register their
 * own scenes and make the manager first.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Kind = MegaMenuItem.MegaItemType;

public class MenuTests : World
{
	MegaSplashScreen splash;
	MegaMenu main, options;
	bool clicked;
	/// <summary>
	/// Starts at -1 so a Level scene that never loaded is told apart from any fader alpha.
	/// </summary>
	float faderAtLoad = -1;
	/// <summary>
	/// The manager made by the latest MainMenu call; once the main menu is built a second time this
	/// is the new copy, which must end up destroyed.
	/// </summary>
	MegaManager made;

	static MegaManager Manager()
	{
		GameObject g = Make("MegaManager");
		// fader is a CanvasGroup on the manager's own object; its alpha is what the Level scene
		// records.
		return Live(Add<MegaManager>(g, m => m.fader = Add<CanvasGroup>(g)));
	}

	static T Menu<T>(GameObject canvas, string name, float y, bool focused = false) where T : MegaUI
	{
		GameObject g = Make(name, new Vector3(0, y, 0), canvas);
		// Each menu is a 100 by 100 rect at the given y, a child of the canvas.
		Add<RectTransform>(g).sizeDelta = new Vector2(100, 100);
		return Add<T>(g, m => m.focused = focused);
	}

	void MainMenu()
	{
		made = Manager();
		GameObject canvas = Make("Canvas");
		RectTransform rt = Add<RectTransform>(canvas);
		Add<MegaInput>(canvas);
		Add<AudioSource>(canvas);
		Add<MegaSounds>(canvas, s => { s.accept = new AudioClip { name = "accept" }; s.next = new AudioClip { name = "next" }; });
		splash = Menu<MegaSplashScreen>(canvas, "Splash", 0, true);
		main = Menu<MegaMenu>(canvas, "Main", -200);
		options = Menu<MegaMenu>(canvas, "Options", -400);
		Add<MegaAlign>(canvas, a => { a.t = rt; a.tMenus = new[] { (RectTransform)splash.transform, (RectTransform)main.transform, (RectTransform)options.transform }; });
		splash.nextMenu = main;
		options.previousMenu = main;
		// Item order fixes the selection indices used below: 0 Click, 1 Options, 2 Site, 3 Start.
		main.items = new[] {
			new MegaMenuItem { name = "Click", type = Kind.Button, buttonEvent = new UnityEvent() },
			new MegaMenuItem { name = "Options", type = Kind.Menu, nextMenu = options },
			new MegaMenuItem { name = "Site", type = Kind.URL, link = "https://example.org" },
			new MegaMenuItem { name = "Start", type = Kind.Button, loadLevel = true, link = "Level" }
		};
		main.items[0].buttonEvent.AddListener(() => clicked = true);
		Live(canvas.transform);
	}

	void Scenes()
	{
		SceneManager.AddScene("Main Menu", MainMenu);
		SceneManager.AddScene("Level", () => faderAtLoad = MegaManager.instance.fader.alpha);
		SceneManager.LoadScene(0);
		Run(0.5f);
	}

	static void Tap(string input, float value = 1)
	{
		Press(input, 1, value);
		PlayerLoop.Frame();
	}

	[Fact]
	public void SplashScreenFire1FocusesTheMenu()
	{
		Scenes();
		Assert.True(splash.focused && !main.focused);
		Tap("Fire1");
		Assert.True(main.focused && !splash.focused);
		Assert.Equal(0, splash.cg.alpha);
	}

	[Fact]
	public void MenuSelectsAcceptsAndGoesBack()
	{
		Scenes();
		// The first Fire1 leaves the splash for the main menu; the second accepts item 0 and fires
		// its button event.
		Tap("Fire1");
		Tap("Fire1");
		Assert.True(clicked);
		Assert.Equal("accept", MegaSounds.instance.a.clip.name);

		// Vertical at -1 moves the selection down from 0 to 1 and plays the next sound.
		Tap("Vertical", -1);
		Assert.Equal(1, main.selected);
		Assert.Equal("next", MegaSounds.instance.a.clip.name);
		Tap("Fire1");
		Assert.True(options.focused && !main.focused);
		// With options focused at y -400 and half its 100 height being 50, the canvas ends at 400
		// - 50 - 64 = 286.
		Assert.Equal(400 - 50 - 64, ((RectTransform)main.t.parent).anchoredPosition.y);
		Tap("Cancel");
		Assert.True(main.focused && !options.focused);

		// Down again selects 2, the URL item; standard output is captured so the printed link can
		// be checked.
		Tap("Vertical", -1);
		var output = new StringWriter();
		System.Console.SetOut(output);
		Tap("Fire1");
		Assert.Contains("https://example.org", output.ToString());

		// Three steps up from 2 go to 1, to 0 and then wrap to 3, the Start item, which loads
		// Level.
		Tap("Vertical", 1);
		Tap("Vertical", 1);
		Tap("Vertical", 1);
		Assert.Equal(3, main.selected);
		Tap("Fire1");
		Run(1);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ManagerLoadsLevelsWithFadesAndStaysAlone()
	{
		Scenes();
		MegaManager first = MegaManager.instance;
		first.LoadLevelByName("Level");
		Run(1);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		// An alpha of 1 at load means the screen was fully faded when Level was built; one second
		// in it is back to 0.
		Assert.Equal(1, faderAtLoad);
		Assert.Equal(0, first.fader.alpha);

		// With a fade delay of 0.5 the switch to scene 0 has not happened by 0.9 s but has by 1.4
		// s.
		first.LoadLevel(levelIndex: 0, fadeDelay: 0.5f);
		Run(0.9f);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Run(0.5f);
		Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
		// Rebuilding the main menu made a second manager; the first stays the instance and made
		// must be gone, checked with == so a destroyed object counts as null.
		Assert.Same(first, MegaManager.instance);
		Assert.True(made == null);
	}

	[Fact]
	public void MessageScreenFadesToItsLastPanelThenGoesBack()
	{
		MessageScreenManager screen = null;
		SceneManager.AddScene("Main Menu", () => { });
		SceneManager.AddScene("Message Screen", () => {
			GameObject g = Make("Screen");
			screen = Live(Add<MessageScreenManager>(g, m => m.cgs = new[] { Add<CanvasGroup>(Make("A", parent: g)), Add<CanvasGroup>(Make("B", parent: g)), Add<CanvasGroup>(Make("C", parent: g)) }));
		});
		Manager();
		SceneManager.LoadScene(1);
		PlayerLoop.Frame();
		// After one frame and Cancel, 1.1 s reaches the last of three panels, index 2, fully shown
		// with panel 1 hidden.
		Tap("Cancel");
		Run(1.1f);
		Assert.Equal(2, screen.index);
		Assert.True(screen.cgs[1].alpha == 0 && screen.cgs[2].alpha == 1);

		PlayerPrefs.SetInt("level", 3);
		// R tapped while F1 is held deletes the saved level key.
		Input.Hold("F1");
		Tap("R");
		Assert.False(PlayerPrefs.HasKey("level"));

		// Cancel on the last panel returns to the main menu.
		Tap("Cancel");
		Run(1);
		Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void CutscenePlaysItsShotsThenLoadsTheMainMenu()
	{
		SceneManager.AddScene("Main Menu", () => { });
		Manager();
		// The camera carries the MainCamera tag, the one Unity's Camera.main looks up.
		Camera cam = Live(Add<Camera>(Make("Camera", tag: "MainCamera")));
		GameObject g = Make("Cutscene");
		// Two shots of one second each; the asserts expect the messages shown in upper case.
		CutsceneManager c = Live(Add<CutsceneManager>(g, m => {
			m.messages = new[] { "first", "second" };
			m.cp = new[] {
				new CutsceneCameraParams { pos = Vector3.up, rot = Quaternion.identity, fov = 40, delay = 1 },
				new CutsceneCameraParams { pos = Vector3.right, rot = Quaternion.identity, fov = 70, delay = 1 }
			};
			m.a = Add<AudioSource>(g, a => a.volume = 0.1f);
			m.text = Add<Text>(g);
		}));
		// At 0.1 s the first shot is set; by 2.2 s the second one is, with its fov of 70.
		Run(0.1f);
		Assert.Equal(Vector3.up, cam.transform.position);
		Assert.Equal("FIRST", c.text.text);
		Run(2.1f);
		Assert.Equal(Vector3.right, cam.transform.position);
		Assert.Equal(70, cam.fieldOfView);
		Assert.Equal("SECOND", c.text.text);

		// SetCamera leaves index at 0 and the fov back at 40, and SetCamParams copies the camera's
		// current position into cp[0].
		c.SetCamera();
		Assert.Equal(0, c.index);
		Assert.Equal(40, cam.fieldOfView);
		cam.transform.position = Vector3.forward;
		c.SetCamParams(cam.transform);
		Assert.Equal(Vector3.forward, c.cp[0].pos);

		// Six more seconds end the cutscene and load the main menu.
		Run(6);
		Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
	}
}
