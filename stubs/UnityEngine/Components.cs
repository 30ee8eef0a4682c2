// Stand-in for Unity's built-in components and assets: meshes, renderers, materials, colliders, physics, camera, audio.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		/// <summary>
		/// uv, triangles and normals return the stored array itself, unlike Unity, which returns
		/// copies.
		/// </summary>
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Bounds bounds { get { return Bounds.FromPoints(_vertices); } }
		public void Clear() { _vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; normals = new Vector3[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			// Returns the shared mesh itself, made empty if none; Unity instead gives the filter
			// its own copy.
			get { return sharedMesh ?? (sharedMesh = new Mesh()); }
			set { sharedMesh = value; }
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public Texture mainTexture { get; internal set; }
	}

	public class Renderer : Component
	{
		// One material a slot, sharedMaterial being slot 0; a set replaces the array, which copies may share.
		Material[] _materials = new Material[1];
		bool _instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return _materials[0]; }
			set { Material[] slots = sharedMaterials; slots[0] = value; sharedMaterials = slots; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value != null && value.Length > 0 ? (Material[])value.Clone() : new Material[1]; _instanced = false; }
		}

		// As in Unity, reading material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !_instanced)
				{
					// Copies only name, color and texture; Unity's instance copies every property.
					sharedMaterial = new Material { name = sharedMaterial.name + " (Instance)", color = sharedMaterial.color, mainTexture = sharedMaterial.mainTexture };
					_instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal virtual Bounds LocalBounds { get { return new Bounds(); } }

		internal Rect ScreenRect
		{
			get
			{
				Bounds b = LocalBounds;
				Vector3[] corners = new Vector3[4];
				for (int i = 0; i < 4; i++)
					corners[i] = transform.TransformPoint(new Vector3(i % 2 == 0 ? b.min.x : b.max.x, i < 2 ? b.min.y : b.max.y, b.center.z));
				Bounds w = Bounds.FromPoints(corners);
				return new Rect(w.min.x, w.min.y, w.size.x, w.size.y);
			}
		}

		internal float Depth { get { return transform.TransformPoint(LocalBounds.center).z; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2f, radius * 2f, radius * 2f)); } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
	}

	public static class Physics
	{
		// The camera looks along +z from the screen, so the nearest collider is the one with the smallest z.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			// Direction and distance are ignored: a hit needs the origin's x and y inside a
			// collider's projected rectangle, a sphere as its square; Unity casts through the 3D
			// shapes.
			hitInfo = new RaycastHit();
			Vector2 point = new Vector2(ray.origin.x, ray.origin.y);
			Collider best = null;
			foreach (GameObject go in PlayerLoop.objects)
			{
				if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
				foreach (Collider c in go.components.OfType<Collider>())
				{
					Rect r = c.ScreenRect;
					bool inside = point.x >= r.xMin && point.x <= r.xMax && point.y >= r.yMin && point.y <= r.yMax;
					if (c.enabled && inside && (best == null || c.Depth < best.Depth)) best = c;
				}
			}
			if (best == null) return false;
			hitInfo.transform = best.transform;
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Takes the first enabled camera on an active object; Unity takes an enabled one
				// tagged MainCamera.
				foreach (GameObject go in PlayerLoop.objects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// One orthographic camera where a world unit is a screen pixel, origin bottom left.
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, -100000f), Vector3.forward); }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		float _endTime = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return clip != null && PlayerLoop.time < _endTime; } }

		public void Play() { _endTime = clip != null ? PlayerLoop.time + clip.length : -1f; }
		public void Stop() { _endTime = -1f; }
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
	}
}
