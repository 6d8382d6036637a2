// Stand-in engine plumbing with no Unity counterpart, for the host and tests: scenes, prefabs, the frame loop, messages, input driving.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Sim
	{
		public const float FrameTime = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static int building;
		internal static bool loading;
		internal static string pendingScene;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Func<string, Object> provider;

		public static string currentScene { get; private set; }
		public static readonly List<string> openedUrls = new List<string>();
		// Exceptions thrown inside engine messages and coroutines, and those the game logs; the frame goes on, as in Unity.
		public static readonly List<Exception> errors = new List<Exception>();
		public static Func<string, Object> prefabProvider { get => provider; set { provider = value; Resources.cache.Clear(); } }

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		// Objects made inside build are assets: outside the scene, no messages, found only through what build returns.
		public static T BuildPrefab<T>(Func<T> build)
		{
			building++;
			try { return build(); }
			finally { building--; }
		}

		// Destroys the scene (except DontDestroyOnLoad objects) and builds the named one; its objects wake once it is complete.
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException($"Scene '{name}' is not registered");
			foreach (GameObject g in Roots().Where(g => !g.keepOnLoad)) g.DestroyNow();
			destroyQueue.Clear();
			pendingScene = null;
			currentScene = name;
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject g in Roots()) if (g.activeSelf) GameObject.Activate(g);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				Time.frameCount++;
				Time.realtimeSinceStartup += FrameTime;
				float dt = FrameTime * Time.timeScale;
				Time.time += dt;
				Time.deltaTime = dt;
				for (var todo = Behaviours(b => !b.started); todo.Length > 0; todo = Behaviours(b => !b.started))
					foreach (MonoBehaviour b in todo) if (b.live && !b.started) { b.started = true; Message(b, "Start"); }
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					foreach (MonoBehaviour b in Behaviours(b => b.started)) if (b.live) Message(b, "FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
				}
				Time.deltaTime = dt;
				foreach (MonoBehaviour b in Behaviours(b => b.started)) if (b.live) Message(b, "Update");
				foreach (Coroutine c in coroutines.ToArray()) c.Resume();
				coroutines.RemoveAll(c => c.done);
				foreach (Object d in destroyQueue.ToArray())
				{
					destroyQueue.Remove(d);
					Object.DestroyImmediate(d);
				}
				if (pendingScene != null) LoadScene(pendingScene);
				Input.EndFrame();
			}
		}

		// Drops the scene, pending loads and destroys, coroutines, input and time; keeps registered scenes and the prefab provider.
		public static void Reset()
		{
			foreach (GameObject g in Roots()) g.DestroyNow();
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); openedUrls.Clear(); errors.Clear();
			pendingScene = null; currentScene = null;
			Input.Clear();
			Input.touchSupported = false; Input.mousePresent = true; Input.touchCount = 0;
			TouchScreenKeyboard.current = null;
			Time.time = Time.deltaTime = Time.fixedTime = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1;
		}

		// Key down the next frame, released the frame after.
		public static void PressKey(KeyCode k) { Input.held.Add(k); Input.down.Add(k); Input.releaseNext.Add(k); }
		public static void HoldKey(KeyCode k, bool held)
		{
			Input.releaseNext.Remove(k);
			if (!held) Input.held.Remove(k);
			else if (Input.held.Add(k)) Input.down.Add(k);
		}
		public static void SetButton(string name, bool held)
		{
			if (!held) Input.buttons.Remove(name);
			else if (Input.buttons.Add(name)) Input.buttonsDown.Add(name);
		}
		public static void SetAxis(string name, float value) => Input.axes[name] = value;
		// Sets the open keyboard's text; submit also closes it (no longer active).
		public static void TypeText(string s, bool submit = false)
		{
			TouchScreenKeyboard k = TouchScreenKeyboard.current;
			if (k == null || !k.active) return;
			k.text = s;
			if (submit) k.active = false;
		}

		public static GameObject[] FindAll() => objects.ToArray();
		public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name);

		static GameObject[] Roots() => objects.Where(g => g.transform.parent == null).ToArray();
		static MonoBehaviour[] Behaviours(Func<MonoBehaviour, bool> filter) =>
			objects.Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live && filter(b)).ToArray();

		// Calls a message method (public or private, no or one parameter) if the behaviour's class has one.
		internal static bool Message(Behaviour b, string name, object arg = null)
		{
			Type type = b.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
				methods[(type, name)] = m;
			}
			if (m == null) return false;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}
}
