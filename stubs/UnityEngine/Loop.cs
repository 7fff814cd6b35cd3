// Stand-in for the Unity engine: the player loop the host drives, time, coroutines, the input
// device and scenes, plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	/// <summary>Runs whole frames of 1/60 s, in Unity's order.</summary>
	public static class PlayerLoop {
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static bool endOfFrame;

		public static void Frame(int frames = 1) {
			for (int i = 0; i < frames; i++) One();
		}

		static IEnumerable<MonoBehaviour> Live() =>
			GameObject.all.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().Where(b => b.live && !b.destroyed).ToArray();

		static void Send(string method) {
			foreach (MonoBehaviour b in Live())
				if (b.live && b.started) b.Call(method);
		}

		static void Starts() {
			foreach (MonoBehaviour b in Live())
				if (b.live && !b.started) {
					b.started = true;
					b.Call("Start");
				}
		}

		static void One() {
			Time.BeginFrame();
			Starts();
			// Fixed steps catch up with frame time; after 50 steps in one frame, the rest are
			// dropped by moving fixed time up to frame time. Unity instead limits catch-up by
			// Time.maximumDeltaTime.
			for (int steps = 0; Time.fixedDeltaTime > 0 && Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + 1e-6; steps++) {
				if (steps == 50) {
					Time.fixedTimeValue = Time.timeValue;
					break;
				}
				Time.fixedTimeValue += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Starts();
				Send("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Starts();
			Send("Update");
			Coroutine.Run(false);
			Send("LateUpdate");
			endOfFrame = true;
			Coroutine.Run(true);
			endOfFrame = false;
			foreach (Object o in destroyQueue.ToArray())
				if (o is GameObject g) g.Kill(); else (o as Component)?.Kill();
			destroyQueue.Clear();
			SceneManager.ApplyPending();
			Input.EndFrame();
		}

		/// <summary>Empties the scene and resets every static of the stand-in, for tests.</summary>
		public static void Clear() {
			foreach (GameObject g in GameObject.all.ToArray()) {
				g.kept = false;
				if (g.transform.parent is null) g.Kill();
			}
			GameObject.all.Clear();
			destroyQueue.Clear();
			Coroutine.running.Clear();
			SceneManager.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Physics.Reset();
			Screen.Reset();
			QualitySettings.vSyncCount = 1;
			Application.targetFrameRate = -1;
			Random.Reset();
		}
	}

	public static class Time {
		internal static double timeValue, fixedTimeValue;
		internal static bool inFixedStep;
		static float frameDelta;
		public static float timeScale = 1, fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Every frame in this stub lasts exactly 1/60 s; Unity measures the real time between
		/// frames.
		/// </summary>
		public static float unscaledDeltaTime => 1f / 60f;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
		public static float time => (float)(inFixedStep ? fixedTimeValue : timeValue);
		public static float fixedTime => (float)fixedTimeValue;

		internal static void BeginFrame() {
			frameCount++;
			frameDelta = unscaledDeltaTime * timeScale;
			timeValue += frameDelta;
		}

		internal static void Reset() {
			timeValue = fixedTimeValue = 0;
			inFixedStep = PlayerLoop.endOfFrame = false;
			frameCount = 0;
			frameDelta = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running routine: it goes on in the frame phase its last yield asked for.</summary>
	public sealed class Coroutine : YieldInstruction {
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		object wait;
		int readyFrame;
		double resumeAt;
		internal bool done;

		Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			running.Add(c);
			c.Step();
			return c;
		}

		internal void Stop() {
			done = true;
			running.Remove(this);
		}

		internal static void StopAll(MonoBehaviour owner) {
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner) c.Stop();
		}

		void Step() {
			if (!routine.MoveNext()) {
				Stop();
				return;
			}
			wait = routine.Current;
			readyFrame = Time.frameCount + (wait is WaitForEndOfFrame && !PlayerLoop.endOfFrame ? 0 : 1);
			if (wait is WaitForSeconds w) resumeAt = Time.timeValue + w.seconds;
		}

		bool Ready(bool endOfFrame) {
			if (done || Time.frameCount < readyFrame || wait is WaitForEndOfFrame != endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.timeValue >= resumeAt - 1e-5;
			if (wait is Coroutine child) return child.done;
			return true;
		}

		internal static void Run(bool endOfFrame) {
			foreach (Coroutine c in running.ToArray())
				if (c.Ready(endOfFrame)) c.Step();
		}
	}

	public enum KeyCode { E, R, F1 }

	/// <summary>A stand-in device: the host holds and releases buttons, axes and keys by name.</summary>
	public static class Input {
		static readonly Dictionary<string, float> held = new Dictionary<string, float>();
		static HashSet<string> lastFrame = new HashSet<string>();

		public static void Hold(string name, float value = 1) => held[name] = value;
		// A release ends the press: a hold before the next frame is a new press, as a key that goes
		// up and down between two frames is in Unity.
		public static void Release(string name) {
			held.Remove(name);
			lastFrame.Remove(name);
		}

		public static void ReleaseAll() {
			held.Clear();
			lastFrame.Clear();
		}

		public static bool GetButton(string name) => held.ContainsKey(name);
		public static bool GetButtonDown(string name) => held.ContainsKey(name) && !lastFrame.Contains(name);
		public static bool GetKey(KeyCode key) => GetButton(key.ToString());
		public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
		/// <summary>
		/// This stub returns the held value at once, unlike Unity's keyboard axes, which ramp
		/// toward it and back.
		/// </summary>
		public static float GetAxis(string name) => held.TryGetValue(name, out float v) ? v : 0;
		public static float GetAxisRaw(string name) => GetAxis(name);

		internal static void EndFrame() => lastFrame = new HashSet<string>(held.Keys);

		internal static void Reset() {
			held.Clear();
			lastFrame.Clear();
		}
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager {
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static int active = -1, pending = -1;

		/// <summary>Registers a scene built in code; its build index is the order added.</summary>
		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		public static void LoadScene(int sceneBuildIndex) {
			// This stub throws for an unknown index here, or an unknown name below, whereas Unity
			// logs an error and loads nothing.
			if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
			pending = sceneBuildIndex;
		}

		public static void LoadScene(string sceneName) {
			int i = scenes.FindIndex(s => s.name == sceneName);
			if (i < 0) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded");
			pending = i;
		}

		public static Scene GetActiveScene() => new Scene { name = active < 0 ? "" : scenes[active].name, buildIndex = active };

		internal static void ApplyPending() {
			if (pending < 0) return;
			active = pending;
			pending = -1;
			foreach (GameObject g in GameObject.all.ToArray())
				if (g.transform.parent is null && !g.kept) g.Kill();
			scenes[active].build();
		}

		internal static void Clear() {
			scenes.Clear();
			active = pending = -1;
		}
	}
}
