// Stand-in for the Unity engine: objects, game objects, components, the lifecycle messages and
// serialized-field defaults, plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object b ? this == b : o is null && IsNull(this);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name;

		/// <summary>Takes the object away at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			if (obj) PlayerLoop.destroyQueue.Add(obj);
		}

		/// <summary>
		/// This stub marks the root of the object's hierarchy as kept, even when the object itself
		/// is a child; Unity applies DontDestroyOnLoad only to root objects and warns for any
		/// other.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) {
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			g.transform.root.gameObject.kept = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			Transform t = (original as GameObject ?? (original as Component).gameObject).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		/// <summary>A deep copy, placed before it comes alive; references inside point at the copies.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = src.CloneTree(map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && c is not Transform)
					Serialized.CopyFields(c, pair.Value, map);
			copy.SetActive(src.activeSelf);
			return (T)map[original];
		}
	}

	public sealed class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, isPrefab;
		bool active = true;
		/// <summary>
		/// Any string is accepted as a tag here, and CompareTag just compares strings; Unity
		/// accepts only tags defined in the project and reports an error for any other.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; internal set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			Attach(transform = new Transform());
			all.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && !isPrefab && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) is null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type);
			if (c is Transform t) {
				// A RectTransform takes the place of the plain Transform, with its links and pose.
				Transform old = transform;
				t.Take(old);
				components.Remove(old);
				transform = t;
			}
			Attach(c);
			Serialized.FillDefaults(c, 0);
			if (activeInHierarchy) c.Wake();
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy && !isPrefab) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t is not null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy != was) Propagate(!was);
		}

		internal void Propagate(bool on) {
			foreach (Component c in components.ToArray())
				if (on) c.Wake(); else c.Sleep();
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.active) child.gameObject.Propagate(on);
		}

		/// <summary>Calls the method of that name on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null) {
			// A message that no script has a method for is dropped silently here; Unity's
			// SendMessage by default logs an error when there is no receiver.
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) b.Call(methodName, value);
		}

		/// <summary>Takes the object out of the scene as a prefab: no lifecycle, no physics.</summary>
		public GameObject MakePrefab() {
			if (activeInHierarchy) Propagate(false);
			foreach (Transform t in transform.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.isPrefab = true;
				all.Remove(t.gameObject);
			}
			return this;
		}

		internal GameObject CloneTree(Dictionary<object, object> map) {
			var g = new GameObject(name) { tag = tag, layer = layer, active = false };
			map[this] = g;
			foreach (Component c in components) {
				if (c.destroyed) continue;
				Component copy = c is Transform ? (c is RectTransform ? g.AddComponent<RectTransform>() : g.transform) : (Component)Activator.CreateInstance(c.GetType());
				if (c is Transform src) g.transform.CopyPose(src);
				else {
					g.Attach(copy);
					if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
				}
				map[c] = copy;
			}
			foreach (Transform child in transform.children) {
				GameObject cg = child.gameObject.CloneTree(map);
				cg.transform.SetParent(g.transform, false);
				cg.active = child.gameObject.active;
			}
			return g;
		}

		internal void Kill() {
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
			if (activeInHierarchy) Propagate(false);
			foreach (Component c in components.ToArray()) c.Kill();
			transform.SetParent(null, false);
			destroyed = true;
			all.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal bool awoken;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public bool CompareTag(string t) => gameObject.CompareTag(t);

		internal virtual void Wake() { }
		internal virtual void Sleep() { }

		internal void Kill() {
			Sleep();
			if (this is MonoBehaviour b && awoken) b.Call("OnDestroy");
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		internal bool enabledValue = true, live, started;

		public bool enabled {
			get => enabledValue;
			set {
				if (enabledValue == value) return;
				enabledValue = value;
				if (!gameObject.activeInHierarchy) return;
				if (value) Wake(); else Sleep();
			}
		}

		internal override void Wake() {
			if (!awoken) {
				awoken = true;
				Serialized.FillDefaults(this, 0);
				Call("Awake");
			}
			if (enabledValue && !live && gameObject.activeInHierarchy) {
				live = true;
				Call("OnEnable");
			}
		}

		internal override void Sleep() {
			if (!live) return;
			live = false;
			Call("OnDisable");
		}

		internal virtual object Call(string method, object arg = null) => null;
	}

	public class MonoBehaviour : Behaviour {
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m is null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		/// <summary>Sends a message, with its argument when the method takes one.</summary>
		internal override object Call(string method, object arg = null) {
			MethodInfo m = Find(GetType(), method);
			if (m is null) return null;
			try {
				object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine) StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e) {
				// The script's exception goes on up to the caller, which stops the messages still
				// to be sent to other components; Unity logs an exception from a message and goes
				// on with the next script.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal override void Sleep() {
			base.Sleep();
			StopAllCoroutines();
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
		public void StopCoroutine(Coroutine routine) => routine?.Stop();
		public void StopAllCoroutines() => Coroutine.StopAll(this);
	}

	/// <summary>Unity's serialized defaults and the field copy of Instantiate.</summary>
	static class Serialized {
		static IEnumerable<FieldInfo> Fields(Type type) {
			for (Type t = type; t is not null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if ((t.Assembly == typeof(Object).Assembly || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly) && !f.IsNotSerialized)
						yield return f;
		}

		static bool IsSerializableClass(Type t) => t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string);

		static object Default(Type t, int depth) {
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) is not null && depth < 7) {
				object o = Activator.CreateInstance(t);
				FillDefaults(o, depth + 1);
				return o;
			}
			return null;
		}

		/// <summary>Null serialized fields get what Unity's deserialization would give them.</summary>
		internal static void FillDefaults(object obj, int depth) {
			if (obj is not MonoBehaviour && obj is Component) return;
			foreach (FieldInfo f in Fields(obj.GetType())) {
				object v = f.GetValue(obj);
				if (v is null) f.SetValue(obj, Default(f.FieldType, depth));
				else if (v is IList list && !(v is Object))
					for (int i = 0; i < list.Count; i++) {
						if (list[i] is null) list[i] = Default(list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0], depth);
						else if (IsSerializableClass(list[i].GetType())) FillDefaults(list[i], depth + 1);
					}
				else if (IsSerializableClass(v.GetType()) && depth < 7) FillDefaults(v, depth + 1);
			}
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object v, Dictionary<object, object> map) {
			if (v is null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			// Public delegate fields are copied and rebound to the copied target here; Unity does
			// not serialize delegates, so its clone keeps the value its own field initializer
			// gives.
			if (v is Delegate d) return d.Target is not null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
			Type t = v.GetType();
			if (t.IsArray) {
				var a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && t.IsGenericType) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in list) n.Add(Copy(e, map));
				return n;
			}
			if (IsSerializableClass(t)) {
				object n = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map);
				return n;
			}
			// A value of a type Unity does not serialize, such as a Dictionary or a class without
			// the Serializable attribute, ends up shared by reference between original and copy;
			// in Unity the clone keeps its own initializer value for such a field.
			return v;
		}
	}
}
