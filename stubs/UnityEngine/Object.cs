// Stand-in for the Unity engine's Object, GameObject, Component, Behaviour and MonoBehaviour: lifecycle messages, cloning, destroying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Only the one-type constructor exists here; Unity's attribute also takes two or three
		/// types, filling m_Type1 and m_Type2.
		/// </summary>
		public RequireComponent(Type t) { m_Type0 = t; }
	}

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		static bool Alive(Object o) => (object)o != null && !o.IsDestroyed;
		internal virtual bool IsDestroyed => destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives the short type name; Unity writes the full name, as in Cube
		/// (UnityEngine.GameObject).
		/// </summary>
		public override string ToString() => $"{name} ({GetType().Name})";

		public static Object Instantiate(Object original)
		{
			// Only GameObjects and Components can be cloned here: any other Object, such as a
			// Material or Mesh, leaves src null and the copy fails, while Unity returns a copy of
			// it.
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<Object, Object>();
			Sim.building++;
			GameObject root;
			try { root = CloneTree(src, null, map); }
			finally { Sim.building--; }
			foreach (var pair in map)
				if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
			root.name = src.name + "(Clone)";
			root.transform.position = src.transform.position;
			root.transform.rotation = src.transform.rotation;
			foreach (var o in map.Values)
				if (o is GameObject g) { g.inScene = true; Sim.objects.Add(g); }
			if (root.activeSelf) GameObject.Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic };
			g.activeSelf = src.activeSelf;
			map[src] = g;
			g.components.Clear();
			foreach (Component c in src.components)
			{
				// MemberwiseClone copies every field, private and non-serialized ones included;
				// Unity's Instantiate copies only serialized fields and leaves the rest at their
				// initial values.
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = g;
				copy.OnCloned();
				g.components.Add(copy);
				map[c] = copy;
			}
			g.transform = (Transform)g.components[0];
			if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		// Points fields of a clone that refer into the original tree at the clones; lists and arrays are copied.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Delegate) f.SetValue(c, null); // handlers are not part of a copy
					else if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); }
					else if (v is Array a)
					{
						a = (Array)a.Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) a.SetValue(n, i);
						f.SetValue(c, a);
					}
					else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in l) copy.Add(e is Object eo && map.TryGetValue(eo, out Object n) ? n : e);
						f.SetValue(c, copy);
					}
				}
		}

		public static void Destroy(Object obj)
		{
			if (obj) Sim.destroyQueue.Add(obj);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject g) g.DestroyNow();
			else if (obj is Component c && !(c is Transform) && obj)
			{
				if (c is Behaviour b) { b.Disable(); if (b.awoken) Sim.Message(b, "OnDestroy"); }
				(c as MonoBehaviour)?.StopAllCoroutines();
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else if (obj != null) obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			if (g) g.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in Sim.objects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool inScene, keepOnLoad;
		public bool activeSelf { get; internal set; } = true;
		public int layer;
		public string tag = "Untagged";
		public bool isStatic;
		public Transform transform { get; internal set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if (Sim.building == 0) { inScene = true; Sim.objects.Add(this); }
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool Live => inScene && !destroyed && activeInHierarchy;
		public GameObject gameObject => this;

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool before = activeInHierarchy;
			activeSelf = value;
			if (before != activeInHierarchy) { if (value) Activate(this); else Deactivate(this); }
		}

		// Awake (once) and OnEnable for the behaviours of an object that has just become active in the hierarchy.
		internal static void Activate(GameObject g)
		{
			if (!g.inScene || Sim.loading) return;
			foreach (Component c in g.components.ToArray())
			{
				if (!g.Live) return;
				if (!(c is Behaviour b) || c.destroyed) continue;
				if (!b.awoken) { b.awoken = true; Sim.Message(b, "Awake"); }
				if (b.enabled && !b.live && g.Live) { b.live = true; Sim.Message(b, "OnEnable"); }
			}
			foreach (Transform t in g.transform.children.ToArray())
				if (t.gameObject.activeSelf && g.Live) Activate(t.gameObject);
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				(c as MonoBehaviour)?.StopAllCoroutines();
				(c as Behaviour)?.Disable();
			}
			foreach (Transform t in g.transform.children.ToArray()) Deactivate(t.gameObject);
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			Deactivate(this);
			Transform[] all = transform.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in all)
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is Behaviour b && b.awoken) Sim.Message(b, "OnDestroy");
			transform.parentT?.children.Remove(transform);
			transform.parentT = null;
			foreach (Transform t in all)
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components) c.destroyed = true;
				Sim.objects.Remove(t.gameObject);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			if (c is Transform nt)
			{
				// A RectTransform takes the place of the plain Transform, keeping its place in the tree.
				Transform old = transform;
				nt.localPosition = old.localPosition; nt.localRotation = old.localRotation; nt.localScale = old.localScale;
				nt.parentT = old.parentT; nt.children = old.children;
				if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = nt;
				foreach (Transform ch in nt.children) ch.parentT = nt;
				components[0] = transform = nt;
				old.destroyed = true;
				return nt;
			}
			components.Add(c);
			if (Live && c is Behaviour b && !Sim.loading)
			{
				b.awoken = true;
				Sim.Message(b, "Awake");
				if (b.enabled && Live && !b.live && !b.destroyed) { b.live = true; Sim.Message(b, "OnEnable"); }
			}
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Typed(InChildren(includeInactive).Where(c => type.IsInstanceOfType(c)), type);

		// Arrays are made with the asked element type, so a Component[] result can be cast to MeshFilter[].
		static Component[] Typed(IEnumerable<Component> items, Type type)
		{
			Component[] list = items.ToArray();
			var a = (Component[])Array.CreateInstance(type, list.Length);
			list.CopyTo(a, 0);
			return a;
		}
		IEnumerable<Component> InChildren(bool all) => all || activeInHierarchy ? Tree(all) : new Component[0];
		IEnumerable<Component> Tree(bool all) => components.ToArray().Concat(transform.children.ToArray()
			.Where(t => all || t.gameObject.activeSelf).SelectMany(t => t.gameObject.Tree(all)));

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour m && !m.destroyed) received |= Sim.Message(m, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError($"SendMessage {methodName} has no receiver!");
		}

		public Renderer renderer => GetComponent<Renderer>();

		/// <summary>
		/// Matches the name only; Unity also reads a name containing '/' as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Sim.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		/// <summary>
		/// A tag that was never defined gives an empty array in this stub; Unity throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Sim.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal override bool IsDestroyed => destroyed || gameObject == null;
		internal virtual void OnCloned() { }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, live, started;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (!value) Disable();
				else if (awoken && !live && gameObject.Live) { live = true; Sim.Message(this, "OnEnable"); }
			}
		}
		internal void Disable()
		{
			if (!live) return;
			live = false;
			Sim.Message(this, "OnDisable");
		}
		internal override void OnCloned() { awoken = live = started = false; }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.Live)
			{
				Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Sim.coroutines.Add(co);
			co.Advance();
			return co;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Sim.coroutines) if (co.owner == (object)this) co.done = true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: a stack of nested iterators and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal float until;
		internal int frame;
		internal Coroutine waitFor;

		internal void Resume()
		{
			if (done || frame >= Time.frameCount || Time.time < until || (waitFor != null && !waitFor.done)) return;
			Advance();
		}
		internal void Advance()
		{
			waitFor = null; until = 0; frame = Time.frameCount;
			while (!done && stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				switch (e.Current)
				{
					case IEnumerator nested: stack.Push(nested); continue;
					case WaitForSeconds w: until = Time.time + w.seconds; return;
					case Coroutine c: waitFor = c; return;
					default: return; // null, WWW (done at once) and anything else: the next frame
				}
			}
			done = true;
		}
	}

	public static class Debug
	{
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e) { Sim.errors.Add(e); Console.Error.WriteLine(e); }
	}
}
