// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			// Only a GameObject can be copied in this stub. Unity's Instantiate also accepts a
			// component, copying its GameObject, or an asset.
			if (go == null) throw new NotSupportedException("Instantiate takes a GameObject here");
			return Cloner.Clone(go);
		}

		public static void Destroy(Object obj)
		{
			if (obj) PlayerLoop.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// allowDestroyingAssets is ignored in this stub. Unity refuses to destroy an asset
			// unless it is true.
			PlayerLoop.DestroyNow(obj);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are gathered here, so asking for GameObject or another non-component
			// type gives an empty array. Unity returns the loaded objects of that type.
			List<Component> found = new List<Component>();
			foreach (GameObject go in PlayerLoop.objects.ToArray())
				if (go.activeInHierarchy)
					found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		readonly Transform _transform;

		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			PlayerLoop.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeInHierarchy; } }

		public void SetActiveRecursively(bool state)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			PlayerLoop.ChangeActivation(tree, () => { foreach (GameObject go in tree) go.activeSelf = state; });
		}

		internal void Collect(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform child in _transform.children) child.gameObject.Collect(into);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null) AddComponent(req.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			// As in Unity, a serialized array field that the class leaves unset starts empty.
			foreach (FieldInfo f in PlayerLoop.FieldsOf(type))
				if (f.FieldType.IsArray && f.GetValue(c) == null && ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), false)))
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			components.Add(c);
			BoxCollider box = c as BoxCollider;
			MeshFilter filter = GetComponent<MeshFilter>();
			if (box != null && filter != null && filter.sharedMesh != null)
			{
				Bounds b = filter.sharedMesh.bounds;
				box.center = b.center;
				box.size = b.size;
			}
			PlayerLoop.Added(c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			return tree.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName, -1);
				if (m == null) continue;
				received = true;
				PlayerLoop.Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.objects)
				if (go.activeInHierarchy && (name.Contains("/") ? go.transform.Path.EndsWith(name) : go.name == name))
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, null, options);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (go.activeInHierarchy && PlayerLoop.IsAwake(this))
					PlayerLoop.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, 0);
			if (m == null || !gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine '" + methodName + "' couldn't be started on " + name);
				return null;
			}
			return PlayerLoop.StartCoroutine(this, methodName, (IEnumerator)m.Invoke(this, null));
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in PlayerLoop.coroutines)
				if (c.owner == this && c.methodName == methodName) c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in PlayerLoop.coroutines)
				if (c.owner == this) c.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
