/*
 * Component that asks the material manager for materials by key and puts them on this object's
 * renderer. If MaterialNames has any entries, it fills the renderer's slots from 0 in order; with
 * an empty array, it sets only the single shared material from MaterialName. UpdateMaterial runs
 * when the manager loads its resources at Start, and it can be called again later.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// This class can be used to load the materialName through the
/// Prop_MaterialManager. If MaterialNames has values, the
/// materials are applied to the slots 0 to n instead.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Material Loader")]
public class Prop_MaterialLoader : MonoBehaviour
{
	//-----------------------------------
	// PUBLIC MEMBERS
	//-----------------------------------
	
	/// <summary>
	/// The material name.
	/// This is the name of the material loaded by the Prop_MaterialManager.
	/// This class will apply the material to the first slot in 
	/// the renderer's sharedMaterials slot.
	/// </summary>
    public string materialName;
	
	//-----------------------------------
	// PROTECTED MEMBERS
	//-----------------------------------
	
    [SerializeField] protected string _materialName;
	
	/// <summary>
	/// The material names. 
	/// If it has values, then it will set the materials for each
	/// slot from 0 to n where n is the length of the array minus one.
	/// </summary>
    [SerializeField] protected string[] _materialNames;
	
	//-----------------------------------
	// PUBLIC ACCESSORS
	//-----------------------------------


    public string MaterialName
    {
        // Reads the public field. The setter also writes the serialized copy and, when
        // _materialNames has entries, the first one, so the array takes the new name for slot 0.
        get { return materialName; }
        set { _materialName = value; materialName = value; if (_materialNames.Length > 0) _materialNames[0] = value;}
    }

    public string[] MaterialNames
    {
        get { return _materialNames; }
        set { _materialNames = value; }
    }
	
	//-----------------------------------
	// PUBLIC METHODS
	//-----------------------------------
	
	/// <summary>
	/// Updates the material.
	/// This method is called internally. You can call it directly
	/// to force the material to update in case the MaterialName is
	/// changed at runtime.
	/// </summary>
	public void UpdateMaterial()
	{
		Renderer renderer = gameObject.GetComponent<Renderer>(); 
		if(renderer != null)
		{
			// materials has one entry per existing slot, so MaterialNames must be no longer than
			// the renderer's slot count. Slots past the names keep their material, and a key the
			// manager cannot load puts null in its slot.
			Material[] materials = renderer.sharedMaterials;
			// if MaterialNames has values then use that 
			// instead of materialName
            if(MaterialNames.Length > 0)
			{
				// for loop requirement for multiple renderers
				for(int i=0;i<MaterialNames.Length;i++){
					materials[i] = Prop_MaterialManager.Instance.MaterialForKey( MaterialNames[i] );
				}
				// Writing the edited array back is what applies the new slots.
				renderer.sharedMaterials = materials;
			}else{
				renderer.sharedMaterial = Prop_MaterialManager.Instance.MaterialForKey( MaterialName );
			}
		}
	}
}
