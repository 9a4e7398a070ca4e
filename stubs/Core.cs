// Stand-in of the Unity engine (UnityEngine): objects, components, messages and the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object {
		internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }
		internal object CloneMembers() { return MemberwiseClone(); }

		public static Object Instantiate(Object original) { return World.Clone((GameObject)original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = (GameObject)Instantiate(original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		// The scripts destroy only textures.
		public static void DestroyImmediate(Object o) {
			// This only sets the flag: unlike Unity, it releases nothing and does not detach a
			// component or remove an object from the world list.
			if (o) o.destroyed = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in World.objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		bool active = true;
		public int layer;
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when a tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			World.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		internal GameObject(string name, bool bare) {
			this.name = name;
			World.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			return c;
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (c is Transform) transform = (Transform)c;
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null) World.pending.Add(m);
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return (T)c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component {
			List<T> list = new List<T>();
			foreach (Component c in components) {
				if (c is T && !c.destroyed) list.Add((T)c);
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> list = new List<T>();
			Collect(transform, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, List<T> list) where T : Component {
			if (!t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform c in t.children) Collect(c, list);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// Only the flag changes here, whereas Unity also sends OnEnable or OnDisable to the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public bool CompareTag(string t) { return tag == t; }

		/// <summary>
		/// Only an exact name matches here, unlike Unity, which also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in World.objects) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Camera camera { get { return gameObject.camera; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }

		// Fixes what a field-by-field copy left pointing at the original.
		internal virtual void Cloned(Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component {
		/// <summary>
		/// This is a plain field, so changing it sends no OnEnable or OnDisable as Unity's property
		/// does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<World.Invocation> invokes = new List<World.Invocation>();

		public void Invoke(string method, float time) {
			invokes.Add(new World.Invocation { method = method, due = Time.time + time, rate = -1 });
		}

		public void InvokeRepeating(string method, float time, float rate) {
			invokes.Add(new World.Invocation { method = method, due = Time.time + time, rate = rate });
		}

		public void CancelInvoke(string method) { invokes.RemoveAll(i => i.method == method); }

		public static void print(object message) { Debug.Log(message); }

		internal override void Cloned(Dictionary<Object, Object> map) {
			awoken = started = false;
			invokes = new List<World.Invocation>();
		}
	}

	// The engine's own bookkeeping: every object in creation order and the frame loop.
	internal static class World {
		internal class Invocation { public string method; public float due, rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		internal static float physicsTime;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Reset() {
			objects = new List<GameObject>();
			pending = new List<MonoBehaviour>();
			physicsTime = 0;
			Physics.Reset();
		}

		internal static IEnumerable<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour m = c as MonoBehaviour;
					if (m != null && m.started && !m.destroyed) list.Add(m);
				}
			}
			return list;
		}

		internal static void Frame() {
			// 1. Awake, then Start, of what was added since the last frame
			while (true) {
				List<MonoBehaviour> batch = pending.FindAll(m => !m.destroyed && m.gameObject.activeInHierarchy);
				if (batch.Count == 0) break;
				foreach (MonoBehaviour m in batch) {
					if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
				}
				foreach (MonoBehaviour m in batch) {
					if (!m.enabled) continue;
					pending.Remove(m);
					m.started = true;
					Send(m, "Start");
				}
				if (batch.TrueForAll(m => !m.enabled)) break;
			}
			// 2. time
			Time.deltaTime = Time.timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			Time.time += Time.deltaTime;
			Time.frameCount++;
			foreach (AudioSource a in Object.FindObjectsOfType(typeof(AudioSource))) a.Advance(Time.deltaTime);
			// 3. physics
			physicsTime += Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && physicsTime >= Time.fixedDeltaTime) {
				physicsTime -= Time.fixedDeltaTime;
				Physics.Step(Time.fixedDeltaTime);
			}
			// 4. Update, due Invokes, LateUpdate
			foreach (MonoBehaviour m in Behaviours()) {
				if (m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) Send(m, "Update");
			}
			foreach (MonoBehaviour m in Behaviours()) {
				foreach (Invocation i in m.invokes.ToArray()) {
					if (i.due > Time.time || m.destroyed || !m.gameObject.activeInHierarchy) continue;
					if (i.rate > 0) i.due += i.rate; else m.invokes.Remove(i);
					Send(m, i.method);
				}
			}
			foreach (MonoBehaviour m in Behaviours()) {
				if (m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) Send(m, "LateUpdate");
			}
			// 5. cameras
			foreach (GameObject go in objects.ToArray()) {
				Camera c = go.camera;
				if (c != null && c.enabled && go.activeInHierarchy) c.Render();
			}
			Input.EndFrame();
		}

		internal static void Send(Component target, string method, params object[] args) {
			Type type = target.GetType();
			MethodInfo mi;
			if (!methods.TryGetValue((type, method), out mi)) {
				for (Type t = type; t != null && mi == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == method && m.GetParameters().Length == args.Length) { mi = m; break; }
					}
				}
				methods[(type, method)] = mi;
			}
			if (mi == null) return;
			try {
				mi.Invoke(target, args);
			} catch (TargetInvocationException e) {
				// An exception from a script stops the whole frame here, whereas Unity logs it and
				// goes on with the other scripts.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void SendToObject(GameObject go, string method, params object[] args) {
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m.enabled && !m.destroyed) Send(m, method, args);
			}
		}

		// Copies a GameObject with its components and children; references to parts of the
		// original are pointed at the copy's parts.
		internal static GameObject Clone(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> copies = new List<Component>();
			GameObject root = CopyTree(original, map, copies);
			foreach (Component c in copies) {
				for (Type t = c.GetType(); t != null && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(c);
						Object o = v as Object;
						Object mapped;
						if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) {
							f.SetValue(c, mapped);
						} else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType())) {
							Array a = (Array)((Array)v).Clone();
							for (int i = 0; i < a.Length; i++) {
								Object e = a.GetValue(i) as Object;
								if (!ReferenceEquals(e, null) && map.TryGetValue(e, out mapped)) a.SetValue(mapped, i);
							}
							f.SetValue(c, a);
						}
					}
				}
			}
			foreach (Component c in copies) c.Cloned(map);
			root.transform.SetRoot(original.transform.position, original.transform.rotation);
			return root;
		}

		static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map, List<Component> copies) {
			GameObject go = new GameObject(original.name + "(Clone)", true);
			go.layer = original.layer;
			go.tag = original.tag;
			go.SetActive(original.activeSelf);
			map[original] = go;
			foreach (Component c in original.components) {
				Component copy = (Component)c.CloneMembers();
				copy.destroyed = false;
				go.Attach(copy);
				map[c] = copy;
				copies.Add(copy);
			}
			foreach (Transform child in original.transform.children) CopyTree(child.gameObject, map, copies);
			return go;
		}
	}
}
