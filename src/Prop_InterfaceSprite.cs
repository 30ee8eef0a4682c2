/*
 * Draws one image from a texture atlas: Index selects a name from AtlasNames, and the shared
 * Prop_AtlasManager resolves it to an atlas item. UpdateMesh optionally copies that item's size,
 * then passes size, anchor and item to a mesh generator. A PropRectMeshGenerator is added when no
 * generator exists.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Propulsion/GUI/Sprite")]
public class Prop_InterfaceSprite : Prop_InterfaceAtlasItem {
	[SerializeField] protected int m_Index;
	/// <summary>
	/// Kept equal to m_Index by the Index setter.
	/// </summary>
	[SerializeField] protected int _index;
	protected PropMeshGenerator _meshGenerator;
	
	[SerializeField] protected bool _copyAtlasSize = true;
	
	public Prop_AtlasManager Manager {
		get {
			return Prop_AtlasManager.Instance;
		}
	}
	
	public Prop_AtlasItem Atlas {
		get {
			// Gives null when there is no manager or Index is outside AtlasNames, e.g. Index 2
			// with two names.
			if(Manager != null && Index >= 0 && Index < AtlasNames.Count) {
				return Manager.GetAtlasItem(AtlasNames[Index]);
			}
			return null;
		}
	}
	
	public int Index {
		get {
			return m_Index;
		}
		
		set {
			// Setting the same index skips the mesh rebuild.
			if (m_Index == value) { return; }
			
			m_Index = value;
			_index = value;
			
			UpdateMesh();
		}
	}
	
	/// <summary>
	/// Prefers a cached generator, then any PropMeshGenerator already on the GameObject, and only
	/// then adds a rectangle generator.
	/// </summary>
	public PropMeshGenerator MeshGenerator {
		get {
			if(_meshGenerator != null) {
				return _meshGenerator;
			}
			_meshGenerator = gameObject.GetComponent<PropMeshGenerator>();
			if(_meshGenerator != null) {
				return _meshGenerator;
			}
			_meshGenerator = gameObject.AddComponent<PropRectMeshGenerator>();
			return _meshGenerator;
		}
		set {
			// Replacing the generator destroys the previous component unless it is the same
			// instance.
			if (_meshGenerator!= null && _meshGenerator != value) {
				Destroy(_meshGenerator);
			}

			_meshGenerator = value;
		}
	}
	
	public bool CopyAtlasSize {
		get {
			return _copyAtlasSize;
		}
		set {
			_copyAtlasSize = value;
		}
	}
	
	protected override void Start() {
		base.Start();
		UpdateMesh();
	}
	
	public virtual void UpdateMesh() {
		Prop_AtlasItem atlas = this.Atlas;
		// With copying on, size follows the atlas item, and a missing item collapses the sprite to
		// zero size.
		if(CopyAtlasSize) {
			if(atlas != null) {
				this.Size = new Vector2(atlas.Width, atlas.Height);
			} else {
				this.Size = Vector2.zero;
			}
		}
		// SetSprite must run before the generator's UpdateMesh so the rebuilt geometry uses the
		// new size and item.
		this.MeshGenerator.SetSprite(this.Size, this.AnchorPoint, atlas);
		this.MeshGenerator.UpdateMesh();
	}
}
