/*
 * Loads materials from Resources by key, picks a variant for the screen size, and caches them per
 * key. On first use, the screen's smaller dimension picks a target and a scale factor. Each key is
 * tried with that target's postfix, then with lower-resolution postfixes, then by its plain name,
 * and is cached under the plain key. At Start the manager makes every material loader in the scene
 * apply its materials, which fills the cache through MaterialForKey. The release methods unload
 * cached materials and drop them, so the next request loads them afresh.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Xml.XPath;

/// <summary>
/// Material Manager.
/// This class is used to manage the loading and storing of material resources.
/// Call Prop_MaterialManager.Instance.MaterialForKey(key) to grab a cached material.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Material Manager")]
public class Prop_MaterialManager : MonoBehaviour
{
	//-----------------------------------
	// PUBLIC CONSTANTS
	//-----------------------------------
    public enum TARGET {
        /// <summary>
        /// The values are pixel sizes; UpdateDeviceTarget compares the screen's smaller side
        /// against small, medium and large.
        /// </summary>
        unknown = -1,
        iPhone = 480,
        iPhoneRetina = 960,
        iPhone5 = 1136,
        iPad = 1024,
        iPadRetina = 2048,
        small = 320,
        medium = 768,
        large = 1536
    }
	
	//-----------------------------------
	// PUBLIC MEMBERS
	//-----------------------------------
	
	protected TARGET _target = TARGET.unknown;
	private float _scaleFactor = 1.0f;
	
	/// <summary>
	/// The cache is keyed by the plain name passed to MaterialForKey, not by the resource path that
	/// was actually loaded.
	/// </summary>
	protected Dictionary<string, Material> _resources = new Dictionary<string, Material>();
	
	//-----------------------------------
	// PUBLIC ACCESSORS
	//-----------------------------------

    protected static Prop_MaterialManager _instance = null;
    public static Prop_MaterialManager Instance
    {
        get {
            // Awake sets the instance. Before that, or if it was never set, the first manager
            // found in the scene is used, and null comes back if there is none.
            if (_instance != null) return _instance;
            _instance = (Prop_MaterialManager) FindObjectOfType(typeof(Prop_MaterialManager));
            return _instance;
        }
    }
    public TARGET Target
    {
        get {
            // The target is resolved on first read. It stays unknown, and is recomputed on every
            // read, while the screen is below the smallest threshold.
            if( _target == TARGET.unknown )
                UpdateDeviceTarget();
            return _target;
        }
    }
    /// <summary>
    /// Stays 1 until Target is first read.
    /// </summary>
    public float ScaleFactor { get { return _scaleFactor; } }
	
	//-----------------------------------
	// PUBLIC METHODS
	//-----------------------------------
    protected virtual void Awake()
    {
        _instance = this;
    }
    protected virtual void Start()
    {
	    LoadResources();
    }

    protected string TargetPostFix( TARGET t )
    {
        // Targets without a case get no postfix, so their key loads by its plain name.
        string postFix = string.Empty;
        switch( t )
        {
            case TARGET.small:
                postFix = "~iphone";
                break;
            case TARGET.medium:
                postFix = "~ipad";
                break;
            case TARGET.large:
                postFix = "@2x~ipad";
                break;
        }
        return postFix;
    }

    protected void AddResource( string s )
    {
        string rName = string.Format("{0}{1}",s,TargetPostFix( Target ));
         
        Material mat = Resources.Load( rName, typeof(Material)) as Material;
         
        // We don't want to fail if it's not found, so check for this.
        // Large, medium and iPhone5 targets fall back to the postFix of the
        // lower resolution targets, and finally to the plain name.
        if (mat == null && Target == TARGET.large) {
            rName = string.Format("{0}{1}", s, TargetPostFix( TARGET.medium ));
            mat = Resources.Load( rName, typeof(Material)) as Material;
        }
        if (mat == null && Target == TARGET.medium) {
            rName = string.Format("{0}{1}", s, TargetPostFix( TARGET.small ));
            mat = Resources.Load( rName, typeof(Material)) as Material;
        }
        if (mat == null && Target == TARGET.iPhone5) {
            rName = string.Format("{0}{1}", s, TargetPostFix( TARGET.iPhoneRetina ));
            mat = Resources.Load( rName, typeof(Material)) as Material;
            if (mat == null) {
                rName = string.Format("{0}{1}", s, TargetPostFix( TARGET.iPhone ));
                mat = Resources.Load( rName, typeof(Material)) as Material;
            }
        }

        if (mat == null) {
            mat = Resources.Load( s, typeof(Material)) as Material;
        }

        // A miss is not cached, so each later MaterialForKey call for the same key tries every
        // load again and logs again. MaterialForKey calls this method only for keys that are
        // absent, so Add meets no duplicate from there.
        if( mat != null ) {
            _resources.Add( s, mat );
        } else {
          Debug.Log ( "No Material for name: " + s );
        }
    }

    private void UpdateDeviceTarget()
    {
        // Picks the largest target that is not above the screen's smaller side. For example, at
        // 1080x1920 the smaller side 1080 is below 1536 but at least 768, so the target is medium
        // with a scale of 1080/768 = 1.40625. Below 320 no target matches, _target stays
        // unknown and the scale 1.
        int smallestDimension = Mathf.Min(Screen.width,Screen.height);
        TARGET[] targets = {TARGET.large,TARGET.medium,TARGET.small};
        
        for( int i=0;i<targets.Length;++i )
        {
            if( smallestDimension >= (int)targets[i] )
            {
                _target = targets[i];
                break;
            }
        }

        _scaleFactor = smallestDimension == (int)_target || _target == TARGET.unknown ? 1.0f : (float)smallestDimension/(float)_target;
    }
    /// <summary>
    /// This walks through all elements of the type Prop_MaterialLoader and Prop_MaterialLoaderMulti
    /// and has them load the appropriate material. This method can be called at any time.
    /// For example, you may load all the main menu materials and you come into your scene that has
    /// no GUI at all. This way you would have very little memory used and maximumize memory for 
    /// your game elements. Then when someone hits pause, you can then call this method again to 
    /// reload all materials based on Prop_MaterialLoader and Prop_MaterialLoaderMulti elements.
    /// Prop_MaterialManager is usually the first thing loaded and primed to refresh the resources
    /// loaded.
    /// </summary>
    protected void LoadResources()
    {
		// iterate through every Prop_MaterialLoader object in the
		// scene and update.
	    Prop_MaterialLoader[] materials = FindObjectsOfType( typeof( Prop_MaterialLoader ) ) as Prop_MaterialLoader[];
	    // Each loader's UpdateMaterial calls MaterialForKey, which is what loads and caches the
	    // materials.
	    for(int i=0;i<materials.Length;i++){
			materials[i].UpdateMaterial();
		}
		
		// iterate through every Prop_MaterialLoaderMulti object in the
		// scene and update.
	    Prop_MaterialLoaderMulti[] materialsMulti = FindObjectsOfType( typeof( Prop_MaterialLoaderMulti ) ) as Prop_MaterialLoaderMulti[];
        for(int i=0;i<materialsMulti.Length;i++){
			materialsMulti[i].UpdateMaterial();
		}
    }

	/// <summary>
	/// Releases all resources.
	/// Any class that have cached a material loaded by this manager 
	/// will point to a missing asset. Only call this method when it is safe to
	/// get rid of the loaded materials.
	/// </summary>
    public void ReleaseResources()
    {
        // Unloads every cached material and empties the cache, so later requests load from
        // Resources again.
        List<string> keys = new List<string>(_resources.Keys);
        for( int i=0;i<keys.Count;++i )
        {
            string k = keys[i];
            Resources.UnloadAsset(_resources[k]);
        }
        _resources.Clear();
    }

    public void ReleaseResources( string[] keys )
    {
        for( int i=0;i<keys.Length;++i )
        {
            string k = keys[i];

            // Keys that are not in the cache are skipped.
            if( _resources.ContainsKey(k) )
            {
                Resources.UnloadAsset(_resources[k]);
                _resources.Remove(k);
            }
        }
    }

    public void ReleaseResource( string key )
    {
        // Unlike the overload above, this one needs the key to be cached: the dictionary indexer
        // throws for a missing key.
        Resources.UnloadAsset(_resources[key]);
        _resources.Remove(key);
    }
	
	/// <summary>
	/// Returns the Material for the key, loading it if needed.
	/// If not found, null will be returned.
	/// </summary>
	/// <returns>
	/// The loaded material.
	/// </returns>
	public Material MaterialForKey( string key ) 
    {
        Material mat = null;
        // The cache is checked again after loading because AddResource stores nothing when no
        // resource is found; in that case null is returned.
        if( !_resources.ContainsKey(key) ) AddResource(key);
        
        if( _resources.ContainsKey(key) )
        {
            mat = _resources[key];
        }
        return mat;
    }
}
