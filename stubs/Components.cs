// Stand-in for the game engine (not the engine itself): cameras, ray casts against collider bounds,
// renderers and materials (no renderer behind them), sprites, Animator and Animation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// A plain orthographic projection: 100 pixels a world unit, the camera's centre at screen (400, 300).
	public class Camera : Behaviour
	{
		public static Camera main => Life.all.OfType<Camera>().FirstOrDefault(c => c.enabled && Life.Running(c));
		public static void SetupCurrent(Camera cam) { }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(400 + local.x * 100, 300 + local.y * 100, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position) =>
			new Ray(transform.position + transform.rotation * new Vector3((position.x - 400) / 100, (position.y - 300) / 100, 0), transform.forward);
	}

	public static class Physics
	{
		// The nearest enabled collider of an active object whose world bounds the ray enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (var c in Life.all.OfType<Collider>().Where(c => c.enabled && Life.Running(c)))
			{
				float t = Enter(ray, c.bounds);
				if (t <= maxDistance && t < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = t };
			}
			return hitInfo.collider != null;
		}

		// Where the ray enters the box, or infinity when it misses (or starts inside).
		static float Enter(Ray ray, Bounds b)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
			Slab(o.x, d.x, lo.x, hi.x, ref near, ref far);
			Slab(o.y, d.y, lo.y, hi.y, ref near, ref far);
			Slab(o.z, d.z, lo.z, hi.z, ref near, ref far);
			return near <= far && near >= 0 ? near : float.PositiveInfinity;
		}

		static void Slab(float o, float d, float lo, float hi, ref float near, ref float far)
		{
			if (d == 0) { if (o < lo || o > hi) near = float.PositiveInfinity; return; }
			near = Math.Max(near, Math.Min((lo - o) / d, (hi - o) / d));
			far = Math.Min(far, Math.Max((lo - o) / d, (hi - o) / d));
		}
	}

	public abstract class Collider : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

		// The world axis-aligned box around the collider's eight corners.
		public override Bounds bounds
		{
			get
			{
				Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
				for (int i = 0; i < 8; i++)
				{
					var corner = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f);
					Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) / 2, max - min);
			}
		}
	}

	public class Collider2D : Behaviour { }

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		bool own;

		[field: SerializeField] public bool enabled { get; set; } = true;
		public Material sharedMaterial { get => m_Material; set { m_Material = value; own = false; } }
		public Bounds bounds => GetComponent<Collider>()?.bounds ?? new Bounds(transform.position, Vector3.zero);

		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!own) m_Material = m_Material == null ? new Material() : new Material(m_Material) { name = m_Material.name + " (Instance)" };
				own = true;
				return m_Material;
			}
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };

		public Material() { name = "Material"; }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.black; }
		public void SetColor(string name, Color value) => colors[name] = value;
		// No renderer: a shader keyword changes nothing.
		public void EnableKeyword(string keyword) { }
	}

	public class Sprite : Object { }

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) => state == name;
	}

	// The controller is scene content: named states joined by transitions on a bool parameter. Evaluated
	// once a frame; a transition is taken in the frame after its parameter changes.
	public class Animator : Behaviour
	{
		[Serializable] class Transition { public string from, to, parameter; public bool value; }

		[SerializeField] List<string> m_States = new List<string>();
		[SerializeField] List<Transition> m_Transitions = new List<Transition>();
		string current;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly Dictionary<string, int> changedInFrame = new Dictionary<string, int>();

		public void AddState(string name) => m_States.Add(name);
		public void AddTransition(string from, string to, string boolParameter, bool value) =>
			m_Transitions.Add(new Transition { from = from, to = to, parameter = boolParameter, value = value });
		public string currentState => current ?? m_States.FirstOrDefault();

		public void SetBool(string name, bool value)
		{
			if (GetBool(name) != value || !values.ContainsKey(name)) changedInFrame[name] = EngineHost.frameCount;
			values[name] = value;
		}
		public bool GetBool(string name) => Get(name, false);
		public void SetInteger(string name, int value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => Get(name, 0f);
		T Get<T>(string name, T none) { object v; return values.TryGetValue(name, out v) && v is T ? (T)v : none; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = currentState };

		// FNV-1a: the same number for the same name on every run.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char ch in name) h = (h ^ ch) * 16777619;
			return (int)h;
		}

		internal void Evaluate()
		{
			int frame;
			var t = m_Transitions.FirstOrDefault(x => x.from == currentState && GetBool(x.parameter) == x.value
				&& (!changedInFrame.TryGetValue(x.parameter, out frame) || frame < EngineHost.frameCount));
			if (t != null) current = t.to;
		}
	}

	public class Animation : Behaviour
	{
		string playing;
		public void CrossFade(string animation) => playing = animation;
		public bool IsPlaying(string name) => playing == name;
	}
}
