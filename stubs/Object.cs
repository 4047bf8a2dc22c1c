// Stand-in for the game engine (not the engine itself): objects, components, behaviours, transforms,
// the callback life cycle (Awake, OnEnable, Start, OnDisable, OnDestroy), Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// The bounds are dropped in this stub; Unity's RangeAttribute keeps them in its min and max
	/// fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type requiredComponent;
		/// <summary>
		/// This stub has only a one-type constructor; Unity's RequireComponent also has
		/// constructors taking two or three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
	}

	public class Object
	{
		internal bool destroyed;
		internal virtual bool Dead => destroyed;
		public virtual string name { get; set; }

		// A destroyed object counts as null, as in the engine.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.Dead;
		public static bool operator ==(Object a, Object b) =>
			ReferenceEquals(a, b) || (ReferenceEquals(a, null) ? !b : ReferenceEquals(b, null) && !a);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static T Instantiate<T>(T original) where T : Object =>
			(T)Life.Clone(original as GameObject ?? ((Component)(object)original).gameObject)[original];

		// Components of active objects in loaded scenes, in creation order.
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Life.all.Where(c => c is T && Life.Running(c)).Cast<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal SceneData owner;      // on root objects only; null for prefabs
		internal readonly int id = ++Life.lastId;
		bool active = true;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = (Transform)Life.Attach(this, new Transform());
			owner = Life.prefabDepth > 0 ? null : SceneManager.Target();
			owner?.roots.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Scene scene => new Scene(Root.owner);
		internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;
		// Callbacks run only for objects of a loaded scene whose builder has finished.
		internal bool Ready => !destroyed && Root.owner != null && Root.owner.initialized && !Root.owner.unloading;

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Life.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.requiredComponent.IsAbstract && GetComponent(r.requiredComponent) == null) AddComponent(r.requiredComponent);
			var c = Life.Attach(this, (Component)Activator.CreateInstance(type, true));
			Life.Sync(c as MonoBehaviour);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInParent<T>()
		{
			// This stub also searches inactive objects, whereas Unity's GetComponentInParent
			// without includeInactive returns only components on active objects.
			var c = GetComponent<T>();
			return c != null || transform.parent == null ? c : transform.parent.GetComponentInParent<T>();
		}
		// This object and its descendants, active objects only.
		public T[] GetComponentsInChildren<T>() => Life.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal override bool Dead => destroyed || go.destroyed;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; Life.Sync(this as MonoBehaviour); }
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int afterFrame;     // resumes in a later frame than this, once Time.time reaches resumeAt
		internal float resumeAt;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started, startQueued;

		public void Invoke(string methodName, float time)
		{
			if (Life.Find(GetType(), methodName) == null)
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
			else Life.invokes.Add(new Life.Pending { owner = this, method = methodName, due = Time.time + time });
		}
		public void CancelInvoke(string methodName) => Life.invokes.RemoveAll(p => p.owner == (object)this && p.method == methodName);
		public bool IsInvoking(string methodName) => Life.invokes.Any(p => p.owner == (object)this && p.method == methodName);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			Life.coroutines.Add(c);
			Life.Step(c);
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() => Life.StopCoroutines(this);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
			set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) =>
			Vector3.Scale(Quaternion.Inverse(localRotation) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - localPosition), Inv(localScale));
		static Vector3 Inv(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		// The object stays in its scene at root level when p is null; its callbacks follow its new activity.
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			var scene = gameObject.Root.owner;
			if (m_Parent != null) m_Parent.children.Remove(this);
			scene?.roots.Remove(gameObject);
			m_Parent = p;
			gameObject.owner = p == null ? scene : null;
			if (p != null) p.children.Add(this);
			else scene?.roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = Vector3.Scale(scale, Inv(p == null ? Vector3.one : p.lossyScale));
			}
			Life.SyncTree(gameObject);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		// A path of direct children below this transform; inactive children are found too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
			return t;
		}

		public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public void Translate(Vector3 translation) => position += rotation * translation;
	}

	// The engine's side: registries, callbacks by name, the Start queue, Invoke, coroutines, cloning.
	internal static class Life
	{
		internal class Pending { public MonoBehaviour owner; public string method; public float due; }

		internal static int lastId, prefabDepth;
		internal static List<Component> all = new List<Component>();          // in creation order
		internal static List<MonoBehaviour> starts = new List<MonoBehaviour>();
		internal static List<Pending> invokes = new List<Pending>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static bool Running(Component c) => !c.Dead && c.go.Ready && c.go.activeInHierarchy;

		internal static Component Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			all.Add(c);
			return c;
		}

		// A parameterless method declared on the script or a base script, whatever its access.
		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}

		internal static void Call(MonoBehaviour b, string name)
		{
			try
			{
				// Any message method that returns an IEnumerator is started as a coroutine here;
				// Unity accepts a coroutine for Start but not for Awake or Update.
				var routine = Find(b.GetType(), name)?.Invoke(b, null) as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		// Brings one behaviour's callbacks in line with its state: Awake the first time its object is
		// active, then OnEnable / OnDisable as "active and enabled" changes.
		internal static void Sync(MonoBehaviour b)
		{
			if (ReferenceEquals(b, null) || b.destroyed) return;
			var go = b.gameObject;
			if (!b.awoken && go.Ready && go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
			bool want = b.awoken && go.Ready && go.activeInHierarchy && b.enabled;
			if (want == b.live) return;
			b.live = want;
			if (want)
			{
				if (!b.started && !b.startQueued) { b.startQueued = true; starts.Add(b); }
				Call(b, "OnEnable");
				return;
			}
			if (!go.activeInHierarchy || !go.Ready) StopCoroutines(b);
			Call(b, "OnDisable");
		}

		internal static void SyncObject(GameObject go) { foreach (var c in go.components.ToArray()) Sync(c as MonoBehaviour); }
		internal static void SyncTree(GameObject go) { foreach (var g in Tree(go)) SyncObject(g); }

		internal static IEnumerable<GameObject> Tree(GameObject go) =>
			new[] { go }.Concat(go.transform.children.ToArray().SelectMany(t => Tree(t.gameObject)));

		internal static void RunStarts()
		{
			var list = starts.ToArray();
			starts.Clear();
			foreach (var b in list)
			{
				b.startQueued = false;
				if (b.live && !b.started && !b.Dead) { b.started = true; Call(b, "Start"); }
			}
		}

		internal static void CallAll(string name)
		{
			foreach (var b in all.OfType<MonoBehaviour>().ToArray())
				if (b.live && b.started && !b.Dead) Call(b, name);
		}

		internal static void StopCoroutines(MonoBehaviour b) { foreach (var c in coroutines) if (c.owner == (object)b) c.done = true; }

		internal static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			// Only WaitForSeconds delays a coroutine here; any other yielded value, including a
			// nested Coroutine, resumes it in the next frame, while Unity waits for a yielded
			// Coroutine to finish.
			var wait = more ? c.routine.Current as WaitForSeconds : null;
			c.done = !more;
			c.afterFrame = EngineHost.frameCount;
			c.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
		}

		internal static void RunInvokesAndCoroutines()
		{
			float now = Time.time + 1e-4f;
			foreach (var p in invokes.Where(p => p.due <= now).ToArray())
				if (invokes.Remove(p) && !p.owner.Dead) Call(p.owner, p.method);
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || c.afterFrame >= EngineHost.frameCount || c.resumeAt > now) continue;
				if (c.owner.Dead || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// A deep copy of an object tree: serialized fields are copied and references into the tree point
		// at the copy. The copy goes to the active scene at root level and gets Awake and OnEnable.
		internal static Dictionary<Object, Object> Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			prefabDepth++;
			GameObject root;
			try { root = CloneObject(original, null, map); }
			finally { prefabDepth--; }
			root.name = original.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray())
				CopyFields(pair.Key, pair.Value, map);
			root.owner = SceneManager.Target();
			root.owner.roots.Add(root);
			SyncTree(root);
			return map;
		}

		static GameObject CloneObject(GameObject o, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(o.name);
			Transform t = go.transform, ot = o.transform;
			map[o] = go;
			map[ot] = t;
			go.SetActive(o.activeSelf);
			t.localPosition = ot.localPosition; t.localRotation = ot.localRotation; t.localScale = ot.localScale;
			if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
			foreach (var c in o.components.Where(c => !(c is Transform)))
				map[c] = Attach(go, (Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var child in ot.children) CloneObject(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serialized(f.FieldType))
						f.SetValue(to, Copy(f.GetValue(from), map));
		}

		// The field types that the engine serializes.
		static bool Serialized(Type t)
		{
			// Nested collections such as int[][] or List<int[]> pass this check, though Unity does
			// not serialize them.
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			// Every value type counts here, while Unity serializes a custom struct only when it is
			// marked Serializable.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsClass && !t.IsGenericType
				&& t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			Object m;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map.TryGetValue((Object)v, out m) ? m : v;
			var array = v as Array;
			if (array != null)
			{
				var r = Array.CreateInstance(v.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) r.SetValue(Copy(array.GetValue(i), map), i);
				return r;
			}
			var copy = Activator.CreateInstance(v.GetType(), true);
			if (v is IList) foreach (var x in (IList)v) ((IList)copy).Add(Copy(x, map));
			else CopyFields(v, copy, map);
			return copy;
		}

		// Ends every object of a scene: OnDisable, then OnDestroy, then the objects count as destroyed.
		internal static void Unload(SceneData s)
		{
			s.unloading = true;
			var objects = s.roots.ToArray().SelectMany(Tree).ToList();
			foreach (var go in objects) SyncObject(go);
			foreach (var b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
				if (b.awoken) Call(b, "OnDestroy");
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			s.loaded = false;
			all.RemoveAll(c => c.Dead);
			invokes.RemoveAll(p => p.owner.Dead);
			coroutines.RemoveAll(c => c.owner.Dead);
			starts.RemoveAll(b => b.Dead);
		}
	}
}
