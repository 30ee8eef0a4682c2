/*
 * Component that fills this object's renderer slots from 0 with the materials the manager returns
 * for each name in MaterialNames, leaving later slots as they are. The manager runs UpdateMaterial
 * on every instance when it loads resources, and it can be run again after the names change.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// This CS script component allow you to load 
/// multiple materials through the 
/// Prop_MaterialManager.
/// This allow you to set an array to load multiple
/// Materials 
/// </summary>
[AddComponentMenu("Propulsion/GUI/Multi Material Loader")]
public class Prop_MaterialLoaderMulti : MonoBehaviour
{
	//-----------------------------------
	// PUBLIC MEMBERS
	//-----------------------------------
	
	/// <summary>
	/// The material names you want to load for slots: 0 - n
	/// </summary>
    public string[] materialNames;
	
	//-----------------------------------
	// PROTECTED MEMBERS
	//-----------------------------------
	
    [SerializeField] protected string[] _materialNames;
	
	//-----------------------------------
	// PUBLIC ACCESSORS
	//-----------------------------------


    public string[] MaterialNames
    {
        // Reads the public field; the setter writes both copies.
        get { return materialNames; }
        set { _materialNames = value; materialNames = value; }
    }
	
	//-----------------------------------
	// PUBLIC METHODS
	//-----------------------------------
	
	/// <summary>
	/// Updates the material.
	/// calls to get the correct material unit based on materialnames in an array
	/// </summary>
	public void UpdateMaterial()
	{
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if(renderer)
		{
			// The renderer must have at least as many slots as there are names. A key the manager
			// cannot load leaves null in its slot.
			Material[] materials = renderer.sharedMaterials;
	        // for loop requirement for multiple renderers
	        for(int i=0;i<MaterialNames.Length;i++){
	            materials[i] = Prop_MaterialManager.Instance.MaterialForKey( MaterialNames[i] );
	        }
	        renderer.sharedMaterials = materials;
		}
	}
}
