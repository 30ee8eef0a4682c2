// Stand-in for Unity's Transform: parents, local position/scale/Euler angles and world conversions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// As in Unity, the object keeps its place, turn and size in the world.
				Vector3 worldPos = position, scale = lossyScale, angles = WorldAngles;
				List<GameObject> tree = new List<GameObject>();
				gameObject.Collect(tree);
				PlayerLoop.ChangeActivation(tree, () =>
				{
					if (_parent != null) _parent.children.Remove(this);
					_parent = value;
					if (_parent != null) _parent.children.Add(this);
				});
				Vector3 parentScale = _parent != null ? _parent.lossyScale : Vector3.one;
				Vector3 parentAngles = _parent != null ? _parent.WorldAngles : Vector3.zero;
				localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
				localEulerAngles = angles - parentAngles;
				position = worldPos;
			}
		}

		internal void SetParentRaw(Transform p)
		{
			_parent = p;
			p.children.Add(this);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		/// <summary>
		/// World angles are the sum of the Euler angles up the parent chain. This matches Unity's
		/// rotations only while the turns combine about one axis, such as z alone.
		/// </summary>
		Vector3 WorldAngles { get { return _parent != null ? _parent.WorldAngles + localEulerAngles : localEulerAngles; } }

		public Vector3 position
		{
			get { return _parent != null ? _parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value; }
		}

		public Vector3 lossyScale
		{
			get { return _parent != null ? Vector3.Scale(_parent.lossyScale, localScale) : localScale; }
		}

		internal string Path { get { return _parent != null ? _parent.Path + "/" + name : name; } }

		// Unity turns about z, then x, then y.
		static Vector3 Rotate(Vector3 e, Vector3 v, bool inverse)
		{
			float rad = Mathf.PI / 180f;
			Func<Vector3, float, int, Vector3> axis = (p, deg, a) =>
			{
				float c = (float)Math.Cos(deg * rad), s = (float)Math.Sin(deg * rad);
				if (inverse) s = -s;
				if (a == 0) return new Vector3(p.x, c * p.y - s * p.z, s * p.y + c * p.z);
				if (a == 1) return new Vector3(c * p.x + s * p.z, p.y, -s * p.x + c * p.z);
				return new Vector3(c * p.x - s * p.y, s * p.x + c * p.y, p.z);
			};
			if (inverse) return axis(axis(axis(v, e.y, 1), e.x, 0), e.z, 2);
			return axis(axis(axis(v, e.z, 2), e.x, 0), e.y, 1);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + Rotate(localEulerAngles, Vector3.Scale(localScale, p), false);
			return _parent != null ? _parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = (_parent != null ? _parent.InverseTransformPoint(p) : p) - localPosition;
			local = Rotate(localEulerAngles, local, true);
			return new Vector3(Div(local.x, localScale.x), Div(local.y, localScale.y), Div(local.z, localScale.z));
		}

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Vector3 t = new Vector3(x, y, z);
			position = position + (relativeTo == Space.Self ? Rotate(WorldAngles, t, false) : t);
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				current = current.children.Find(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
