// Stand-in for Unity's player loop: scene loading, the messages it sends by reflection, coroutines, frames, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		/// <summary>
		/// Every frame lasts exactly this long here, so game time moves in fixed steps of one
		/// thirtieth of a second. Unity measures each frame's real duration.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		// Scene name to the code that builds what the scene held; filled by the host.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		// Called after a scene is built and before its Awake calls, as the Inspector's values are.
		public static event Action<string> SceneBuilt;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Rect> guiButtons = new Dictionary<string, Rect>();
		internal static Vector2? guiClick;
		internal static string pendingScene;
		static int frame;
		static bool holding;
		static readonly List<Component> held = new List<Component>();
		static readonly HashSet<Component> awake = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static float time { get { return (float)(frame * (double)FrameTime); } }

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }
		public static IDictionary<string, Rect> GuiButtons { get { return guiButtons; } }
		public static string PathOf(GameObject go) { return go.transform.Path; }
		public static IEnumerable<Component> ComponentsOf(GameObject go) { return go.components.ToArray(); }
		public static void ClickGui(Vector2 point) { guiClick = point; }

		// The screen rectangle of what an object draws, or null when it draws nothing.
		public static Rect? DrawnRect(GameObject go)
		{
			MeshFilter filter = go.GetComponent<MeshFilter>();
			Renderer renderer = go.GetComponent<Renderer>();
			if (filter == null || renderer == null || !renderer.enabled || filter.sharedMesh == null) return null;
			Vector3[] vertices = filter.sharedMesh.vertices;
			if (vertices.Length == 0) return null;
			Bounds b = Bounds.FromPoints(vertices.Select(v => go.transform.TransformPoint(v)).ToArray());
			return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
		}

		public static Rect? ColliderRect(GameObject go)
		{
			Collider c = go.GetComponent<Collider>();
			return c != null && c.enabled ? c.ScreenRect : (Rect?)null;
		}

		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			coroutines.Clear();
			destroyQueue.Clear();
			Action build;
			if (!Scenes.TryGetValue(name, out build))
			{
				Debug.Log("Level '" + name + "' couldn't be loaded");
				return;
			}
			holding = true;
			try
			{
				build();
				if (SceneBuilt != null) SceneBuilt(name);
			}
			finally
			{
				holding = false;
			}
			foreach (Component c in held.ToArray())
				if (!c.destroyed && c.gameObject.activeInHierarchy && !awake.Contains(c)) Awaken(c);
			held.Clear();
		}

		public static void Frame()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				Component[] toStart = Live().Where(c => !started.Contains(c)).ToArray();
				if (toStart.Length == 0) break;
				foreach (Component c in toStart)
				{
					if (!IsLive(c) || !started.Add(c)) continue;
					Send(c, "Start");
				}
			}
			foreach (Component c in Live().Where(c => started.Contains(c)).ToArray())
				if (IsLive(c)) Send(c, "Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (Ready(co) && !(co.waitFor is WaitForEndOfFrame)) Step(co);
			guiButtons.Clear();
			foreach (Component c in Live().Where(c => started.Contains(c)).ToArray())
				if (IsLive(c)) Send(c, "OnGUI");
			guiClick = null;
			foreach (Coroutine co in coroutines.ToArray())
				if (Ready(co) && co.waitFor is WaitForEndOfFrame) Step(co);
			coroutines.RemoveAll(co => co.done);
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			frame++;
			if (pendingScene != null) LoadScene(pendingScene);
		}

		public static void Pause(bool paused)
		{
			foreach (Component c in Live().ToArray())
				Send(c, "OnApplicationPause", paused);
		}

		static IEnumerable<Component> Live()
		{
			return objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).Where(IsLive);
		}

		static bool IsLive(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			return b != null && !b.destroyed && b.enabled && awake.Contains(b) && b.gameObject.activeInHierarchy;
		}

		internal static bool IsAwake(Component c) { return awake.Contains(c); }

		internal static void Added(Component c)
		{
			if (holding) held.Add(c);
			else if (c.gameObject.activeInHierarchy) Awaken(c);
		}

		static void Awaken(Component c)
		{
			awake.Add(c);
			Send(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
		}

		// Runs a change of parents or active flags, then sends Awake, OnEnable or OnDisable to the objects it turned on or off.
		internal static void ChangeActivation(List<GameObject> tree, Action change)
		{
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			change();
			if (holding) return;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in tree[i].components.ToArray())
				{
					if (now && !awake.Contains(c)) Awaken(c);
					else if (c is Behaviour && ((Behaviour)c).enabled) Send(c, now ? "OnEnable" : "OnDisable");
					if (!now) StopCoroutines(c);
				}
			}
		}

		static void StopCoroutines(Component c)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == c) co.done = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				go.Collect(tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray()) DestroyNow(c);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = (Component)obj;
			if (comp is Behaviour && ((Behaviour)comp).enabled && awake.Contains(comp) && comp.gameObject.activeInHierarchy)
				Send(comp, "OnDisable");
			StopCoroutines(comp);
			comp.destroyed = true;
			if (!(comp is Transform)) comp.gameObject.components.Remove(comp);
			awake.Remove(comp);
			started.Remove(comp);
		}

		// The instance fields a component type declares, from the type up to Component.
		internal static IEnumerable<FieldInfo> FieldsOf(Type type)
		{
			for (Type t = type; t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && (parameters < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameters));
			methods[key] = found;
			return found;
		}

		internal static object Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Exception in " + c.GetType().Name + "." + m.Name + ": " + e.InnerException);
				return null;
			}
		}

		internal static void Send(Component c, string message, params object[] args)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = FindMethod(c.GetType(), message, args.Length);
			if (m == null) return;
			IEnumerator routine = Invoke(c, m, args.Length > 0 ? args : null) as IEnumerator;
			if (routine != null) StartCoroutine((MonoBehaviour)c, message, routine);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = name, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static bool Ready(Coroutine co)
		{
			if (co.done) return false;
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
			{
				co.done = true;
				return false;
			}
			object wait = co.waitFor;
			if (wait is WaitForEndOfFrame) return true;
			if (frame <= co.yieldFrame) return false;
			if (wait is WaitForSeconds) return time >= co.resumeTime - 1e-4f;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			return true;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in coroutine " + co.owner.GetType().Name + "." + co.methodName + ": " + e);
				co.done = true;
				return;
			}
			co.waitFor = co.routine.Current;
			co.yieldFrame = frame;
			WaitForSeconds seconds = co.waitFor as WaitForSeconds;
			if (seconds != null) co.resumeTime = time + seconds.seconds;
		}
	}

	// Object.Instantiate: copies an object, its children and their components' fields; references
	// inside the copied tree point at the copy, lists are copied.
	static class Cloner
	{
		public static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> added = new List<Component>();
			GameObject copy = CopyTree(original, null, map, added);
			copy.name = original.name + "(Clone)";
			foreach (Component c in added)
				CopyFields(map.First(p => p.Value == c).Key, c, map);
			foreach (Component c in added)
				PlayerLoop.Added(c);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> added)
		{
			GameObject go = new GameObject(source.name);
			go.activeSelf = source.activeSelf;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			if (parent != null)
			{
				go.transform.SetParentRaw(parent);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				// The copy is made without running any constructor or field initializer. Later it
				// receives every instance field, private and non-serialized ones too. Unity's
				// Instantiate copies only serialized fields and leaves the rest at their initial
				// values.
				Component clone = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				clone.go = go;
				go.components.Add(clone);
				map[c] = clone;
				added.Add(clone);
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, go.transform, map, added);
			return go;
		}

		static void CopyFields(Object source, Component target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in PlayerLoop.FieldsOf(source.GetType()))
				f.SetValue(target, Remap(f.GetValue(source), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null) return map.TryGetValue(o, out mapped) ? mapped : o;
			IList list = value as IList;
			// Arrays are not generic types, so an array field ends up shared by the original and
			// its copy in this stub. Unity gives the copy its own serialized array.
			if (list == null || !value.GetType().IsGenericType) return value;
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list) copy.Add(Remap(item, map));
			return copy;
		}
	}
}
