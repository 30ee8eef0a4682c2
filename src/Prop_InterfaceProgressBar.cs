/*
 * Progress bar built from two child sprites under a Container: a minimum track whose mesh is
 * clipped at SliderValue, and a full maximum track placed 10 units further along z. Lazy getters
 * find or create all children and sprite components on first use. UpdateDisplay, run once from
 * Start, gives each track its atlas name and the shared material, rebuilds both meshes and moves
 * the Container for the anchor. Changing SliderValue afterwards only reclips the minimum track's
 * mesh and raises valueChanged.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/ProgressBar")]
public class Prop_InterfaceProgressBar : Prop_InterfaceAtlasItem
{
    private float _sliderValue = 0.5f;
    private Prop_InterfaceSprite _minimumTrackSprite;
    private Prop_InterfaceSprite _maximumTrackSprite;
    private MeshFilter _minimumTrackFilter;
    private Transform _minimumTrack;
    private Transform _maximumTrack;
    private Transform _container;
    public InterfaceProgressBarDelegate<Prop_InterfaceProgressBar> valueChanged;
    public Material material;

    public float SliderValue
    {
        get { return _sliderValue; }
        set
        {
            // Input is clamped to 0..1, so 1.7 is stored as 1. A value approximately equal to the
            // current one returns before the mesh update and before valueChanged fires.
            float newValue = Mathf.Clamp01(value);
            if (Mathf.Approximately(_sliderValue, newValue))
            {
                return;
            }

            _sliderValue = newValue;
            // Only the generator's mesh is refreshed here, not the whole sprite.
            this.MinimumTrackSprite.MeshGenerator.ClipPosition = _sliderValue;
            this.MinimumTrackSprite.MeshGenerator.UpdateMesh();
            if (valueChanged != null)
            {
                valueChanged(this);
            }            
        }
    }
    public Prop_InterfaceSprite MinimumTrackSprite
    {
        get
        {
            // The cached sprite is reused while Unity still considers it alive. Otherwise an
            // existing Prop_InterfaceSprite on MinimumTrack is taken, and only if there is none is
            // a new one added.
            if (_minimumTrackSprite)
            {
                return _minimumTrackSprite;
            }
            _minimumTrackSprite = this.MinimumTrack.GetComponent<Prop_InterfaceSprite>();
            if (_minimumTrackSprite)
            {
                return _minimumTrackSprite;
            }
            _minimumTrackSprite = this.MinimumTrack.gameObject.AddComponent<Prop_InterfaceSprite>();
            return _minimumTrackSprite;
        }
    }
    public Prop_InterfaceSprite MaximumTrackSprite
    {
        get
        {
            if (_maximumTrackSprite)
            {
                return _maximumTrackSprite;
            }
            _maximumTrackSprite = this.MaximumTrack.GetComponent<Prop_InterfaceSprite>();
            if (_maximumTrackSprite)
            {
                return _maximumTrackSprite;
            }
            _maximumTrackSprite = this.MaximumTrack.gameObject.AddComponent<Prop_InterfaceSprite>();
            return _maximumTrackSprite;
        }
    }
    private Mesh MinimumTrackMesh { get; set; }
    private MeshFilter MinimumTrackFilter
    {
        get
        {
            if (_minimumTrackFilter)
            {
                return _minimumTrackFilter;
            }
            _minimumTrackFilter = this.MinimumTrack.GetComponent<MeshFilter>();
            return _minimumTrackFilter;
        }
    }
    private Transform MinimumTrack
    {
        get
        {
            if (_minimumTrack)
            {
                return _minimumTrack;
            }
            _minimumTrack = this.FindOrCreate("MinimumTrack", this.Container);
            _minimumTrack.localPosition = Vector3.zero;
            return _minimumTrack;
        }
    }
    private Transform MaximumTrack
    {
        get
        {
            if (_maximumTrack)
            {
                return _maximumTrack;
            }
            _maximumTrack = this.FindOrCreate("MaximumTrack", this.Container);
            // The z offset of 10 separates the maximum track from the minimum track at z 0.
            _maximumTrack.localPosition = new Vector3(0, 0, 10);
            return _maximumTrack;
        }
    }
    private Transform Container
    {
        get
        {
            if (_container)
            {
                return _container;
            }
            _container = this.FindOrCreate("Container", this.transform);
            return _container;
        }
    }
    protected override void Start()
    {
        base.Start();
        UpdateDisplay();
    }
    public virtual void UpdateDisplay()
    {
        // The bar's atlas name 0 goes to the minimum track and name 1 to the maximum track, each
        // at the sprite's own index 0.
        this.MinimumTrackSprite.SetAtlasNameAtIndex(this.GetAtlasNameAtIndex(0), 0);
        this.MinimumTrackSprite.MeshGenerator.ClipPosition = this.SliderValue;
        this.MinimumTrackSprite.UpdateMesh();
        this.MinimumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = this.material;

        // Each call makes a new Mesh holding copies of the minimum track's current vertices and
        // uv.
        this.MinimumTrackMesh = new Mesh();
        this.MinimumTrackMesh.vertices = this.MinimumTrackFilter.sharedMesh.vertices;
        this.MinimumTrackMesh.uv = this.MinimumTrackFilter.sharedMesh.uv;

        this.MaximumTrackSprite.SetAtlasNameAtIndex(this.GetAtlasNameAtIndex(1), 0);
        this.MaximumTrackSprite.UpdateMesh();
        this.MaximumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = this.material;
        
        // The footprint is the larger of the two sprites in each direction, never below 0.
        float height = Mathf.Max(Mathf.Max(this.MinimumTrackSprite.Height, this.MaximumTrackSprite.Height), 0);
        float width = Mathf.Max(Mathf.Max(this.MinimumTrackSprite.Width, this.MaximumTrackSprite.Width), 0);

        // The tracks are centred on the Container, so it is moved half the footprint toward the
        // anchor side, floored. Example: width 200, height 31 and TopLeft give (100,
        // FloorToInt(-15.5)) = (100, -16). MiddleMiddle leaves it at the origin. The switch reads
        // the anchorPoint field directly.
        switch (this.anchorPoint)
        {
            case AnchorPoint.TopLeft:
                this.Container.localPosition = new Vector3(Mathf.FloorToInt(width * 0.5f), Mathf.FloorToInt(height * -0.5f), 0);
                break;

            case AnchorPoint.TopMiddle:
                this.Container.localPosition = new Vector3(0, Mathf.FloorToInt(height * -0.5f), 0);
                break;

            case AnchorPoint.TopRight:
                this.Container.localPosition = new Vector3(Mathf.FloorToInt(width * -0.5f), Mathf.FloorToInt(height * -0.5f), 0);
                break;

            case AnchorPoint.MiddleLeft:
                this.Container.localPosition = new Vector3(Mathf.FloorToInt(width * 0.5f), 0, 0);
                break;

            case AnchorPoint.MiddleMiddle:
                this.Container.localPosition = Vector3.zero;
                break;

            case AnchorPoint.MiddleRight:
                this.Container.localPosition = new Vector3(Mathf.FloorToInt(width * -0.5f), 0, 0);
                break;

            case AnchorPoint.BottomLeft:
                this.Container.localPosition = new Vector3(Mathf.FloorToInt(width * 0.5f), Mathf.FloorToInt(height * 0.5f), 0);
                break;

            case AnchorPoint.BottomMiddle:
                this.Container.localPosition = new Vector3(0, Mathf.FloorToInt(height * 0.5f), 0);
                break;

            case AnchorPoint.BottomRight:
                this.Container.localPosition = new Vector3(Mathf.FloorToInt(width * -0.5f), Mathf.FloorToInt(height * 0.5f), 0);
                break;
        }
    }
}
