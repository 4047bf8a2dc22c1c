// Stand-in for the game engine (not the engine itself): the host (frames, scene loading, input, the
// main thread's SynchronizationContext), scenes, Input, Time, Debug, Application and JsonUtility.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly FrameContext context = new FrameContext();
		static GameObject hovered, pressed;

		public static bool quitRequested { get; internal set; }
		public static int frameCount { get; private set; }

		public static void RegisterScene(string name, Action build) => builders[name] = build;

		// Objects made inside belong to no scene and get no callbacks until instantiated.
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			Life.prefabDepth++;
			try { return build(); }
			finally { Life.prefabDepth--; }
		}

		public static void Step(int frames = 1) { Install(); for (int i = 0; i < frames; i++) Frame(); }

		public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-3));

		public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
		public static void PressMouse(int button) { Input.held.Add(button); Input.down.Add(button); }
		public static void ReleaseMouse(int button) { Input.held.Remove(button); Input.up.Add(button); }
		public static void PressKey(KeyCode key) => Input.keys.Add(key);
		public static void SetAxis(string name, float value) => Input.axes[name] = value;

		// Selects the button, marks the pointer as over UI for the next frame, invokes onClick (when the
		// button can be clicked, as the engine's Button checks), then runs one frame.
		public static void ClickButton(UI.Button button)
		{
			Install();
			Input.overUI = true;
			if (button && button.gameObject.activeInHierarchy && button.enabled && button.interactable)
			{
				if (EventSystem.current) EventSystem.current.SetSelectedGameObject(button.gameObject);
				try { button.onClick.Invoke(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			Step();
		}

		// Forgets everything without callbacks: scenes, builders, queues, input, time, the quit flag.
		public static void Reset()
		{
			foreach (var c in Life.all) c.destroyed = c.go.destroyed = true;
			SceneManager.scenes.ForEach(s => s.loaded = false);
			SceneManager.scenes.Clear(); SceneManager.pending.Clear(); builders.Clear();
			SceneManager.active = SceneManager.building = null;
			Life.all.Clear(); Life.starts.Clear(); Life.invokes.Clear(); Life.coroutines.Clear(); LeanTween.tweens.Clear();
			Life.prefabDepth = frameCount = 0;
			Action work;
			while (context.queue.TryDequeue(out work)) { }
			Input.Reset();
			hovered = pressed = null;
			Time.time = Time.deltaTime = 0;
			quitRequested = false;
			EventSystem.current = null;
			Install();
		}

		static void Install() => SynchronizationContext.SetSynchronizationContext(context);

		static void Frame()
		{
			frameCount++;
			Time.time = (float)(frameCount * (double)FrameTime);
			Time.deltaTime = FrameTime;
			SceneManager.RunLoads();
			Life.RunStarts();
			MouseMessages();
			Life.CallAll("Update");
			Life.RunInvokesAndCoroutines();
			foreach (var a in Life.all.OfType<Animator>().Where(Life.Running).ToArray()) if (a.enabled) a.Evaluate();
			Life.CallAll("LateUpdate");
			LeanTween.Advance(Time.deltaTime);
			Action work;
			for (int n = context.queue.Count; n > 0 && context.queue.TryDequeue(out work); n--)
			{
				try { work(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			Input.Clear();
		}

		// A ray from the main camera through the mouse: OnMouseEnter / OnMouseExit as the object under
		// it changes, OnMouseDown on a left press over an object, OnMouseUp to the object that got it.
		static void MouseMessages()
		{
			var cam = Camera.main;
			RaycastHit hit;
			var over = cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity) ? hit.collider.gameObject : null;
			if (over != hovered)
			{
				if (hovered) Send(hovered, "OnMouseExit");
				hovered = over;
				if (over) Send(over, "OnMouseEnter");
			}
			if (Input.GetMouseButtonDown(0) && over) { pressed = over; Send(over, "OnMouseDown"); }
			if (Input.GetMouseButtonUp(0) && pressed)
			{
				var target = pressed;
				pressed = null;
				Send(target, "OnMouseUp");
			}
		}

		static void Send(GameObject go, string message)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) if (b.live && !b.Dead) Life.Call(b, message);
		}

		// Post queues the work for the frame loop's posted-work step; Send runs it at once.
		sealed class FrameContext : SynchronizationContext
		{
			internal readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
			public override void Post(SendOrPostCallback d, object state) => queue.Enqueue(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => d(state);
			public override SynchronizationContext CreateCopy() => this;
		}
	}

	internal sealed class SceneData
	{
		public string name;
		public List<GameObject> roots = new List<GameObject>();
		public bool loaded, initialized, unloading;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	// What the host sets: Down and Up hold for one frame, an axis until the host changes it.
	public static class Input
	{
		internal static HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool overUI;

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) => held.Contains(button);
		public static bool GetMouseButtonDown(int button) => down.Contains(button);
		public static bool GetMouseButtonUp(int button) => up.Contains(button);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }

		internal static void Clear() { down.Clear(); up.Clear(); keys.Clear(); overUI = false; }
		internal static void Reset() { Clear(); held.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, "", message, "");
		public static void LogError(object message) => Write(LogType.Error, "ERROR: ", message, "");
		public static void LogException(Exception e) => Write(LogType.Exception, "ERROR: ", e.GetType().Name + ": " + e.Message, e.StackTrace);

		static void Write(LogType type, string prefix, object message, string stackTrace)
		{
			string text = message?.ToString() ?? "Null";
			Console.Out.WriteLine(prefix + text);
			Application.handlers?.Invoke(text, stackTrace ?? "", type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback handlers;
		public static event LogCallback logMessageReceived { add => handlers += value; remove => handlers -= value; }
		public static string streamingAssetsPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets");

		public static void Quit() { Debug.Log("Application.Quit"); EngineHost.quitRequested = true; }
	}

	// Public fields; keys missing from the text keep the fields' initial values.
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		public string name => data?.name;
		public bool isLoaded => data != null && data.loaded;
		public GameObject[] GetRootGameObjects() => data?.roots.Where(g => !g.destroyed).ToArray() ?? new GameObject[0];
	}

	public static class SceneManager
	{
		internal static List<SceneData> scenes = new List<SceneData>();        // loaded, in load order
		internal static List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
		internal static SceneData active, building;

		public static int sceneCount => scenes.Count;
		public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
		public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));

		// Takes effect at the start of the next frame.
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (EngineHost.builders.ContainsKey(sceneName)) pending.Add((sceneName, mode));
			else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
		}

		// Where a new object goes: the scene being built, else the active scene.
		internal static SceneData Target()
		{
			if (building != null) return building;
			if (active == null) scenes.Add(active = new SceneData { name = "Untitled", loaded = true, initialized = true });
			return active;
		}

		// A single load first unloads every loaded scene. The builder makes the whole scene; then its
		// objects get Awake and OnEnable one by one in the order they were made.
		internal static void RunLoads()
		{
			var loads = pending.ToArray();
			pending.Clear();
			foreach (var load in loads)
			{
				if (load.mode == LoadSceneMode.Single)
				{
					scenes.ForEach(Life.Unload);
					scenes.Clear();
					active = null;
				}
				var scene = new SceneData { name = load.name, loaded = true };
				scenes.Add(scene);
				if (active == null) active = scene;
				building = scene;
				try { EngineHost.builders[load.name](); }
				catch (Exception e) { Debug.LogException(e); }
				finally { building = null; }
				scene.initialized = true;
				foreach (var go in scene.roots.ToArray().SelectMany(Life.Tree).OrderBy(g => g.id).ToArray()) Life.SyncObject(go);
			}
		}
	}
}
