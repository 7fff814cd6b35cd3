// Stand-in for the Unity engine: cameras, audio, particles, sprites, lines, UI, events, screen,
// settings, prefs, application, debug and attributes, plain: nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {

	public class Camera : Behaviour {
		public float fieldOfView = 60, aspect = 16f / 9f;
		[Obsolete("Use fieldOfView")]
		public float fov { get => fieldOfView; set => fieldOfView = value; }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main => GameObject.all.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play only sets the flag, which stays true until Stop; in Unity, isPlaying turns false
		/// once the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class LineRenderer : Component {
		readonly List<Vector3> positions = new List<Vector3>();
		public float startWidth = 1, endWidth = 1;

		public void SetPosition(int index, Vector3 position) {
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}

		public Vector3 GetPosition(int index) => positions[index];
	}

	public class CanvasGroup : Behaviour {
		float alphaValue = 1;
		public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
	}

	public class Font : Object { }

	public enum VerticalWrapMode { Truncate, Overflow }

	public struct Resolution {
		public int width, height;
	}

	/// <summary>A stand-in display with a few fixed modes.</summary>
	public static class Screen {
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 }, new Resolution { width = 2560, height = 1440 } };
		public static Resolution currentResolution { get; private set; }
		public static bool fullScreen;

		public static void SetResolution(int width, int height, bool fullscreen) {
			currentResolution = new Resolution { width = width, height = height };
			fullScreen = fullscreen;
		}

		internal static void Reset() => SetResolution(1920, 1080, true);
		static Screen() => Reset();
	}

	public static class QualitySettings {
		public static int vSyncCount = 1;
	}

	/// <summary>Player prefs kept in memory.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static bool HasKey(string key) => ints.ContainsKey(key);
		public static void DeleteAll() => ints.Clear();
	}

	public static class Application {
		public static int targetFrameRate = -1;
		/// <summary>
		/// This stub prints the link instead of opening it, unlike Unity, which hands it to the
		/// system browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public static class Debug {
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public sealed class HeaderAttribute : PropertyAttribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public sealed class TextAreaAttribute : PropertyAttribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public Color color = Color.white;
		public VerticalWrapMode verticalOverflow;
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		/// <summary>
		/// This stub calls only listeners added in code; Unity's UnityEvent also calls the
		/// persistent listeners set in the Inspector.
		/// </summary>
		public void Invoke() {
			foreach (UnityAction a in listeners.ToArray()) a();
		}
	}
}

namespace UnityEngine.Serialization {

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute {
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
