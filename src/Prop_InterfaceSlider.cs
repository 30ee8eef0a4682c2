/*
 * Draws a horizontal slider from three child sprites under a lazily created "Container" child:
 * minimum track, maximum track and thumb. UpdateDisplay reads sprite sizes, sets _halfTrackWidth,
 * places the container for the anchor point and sizes the BoxCollider. The pan gesture and the
 * SliderValue setter both depend on _halfTrackWidth. Start registers the pan handler before the
 * first UpdateDisplay, so drags map against the measured track. A drag turns touch x into a value
 * in [0,1], moves the thumb, clips the minimum-track mesh and raises valueChanged.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Propulsion/GUI/Slider")]
public class Prop_InterfaceSlider : Prop_InterfaceAtlasItem {
	/// <summary>
	/// Invoked with this slider after SliderValue actually changes, whether from a drag or from
	/// code.
	/// </summary>
	public System.Action<Prop_InterfaceSlider> valueChanged;
	public Material material;
	[SerializeField] protected Material _defaultMaterial;
	
	private Prop_InterfaceSprite _minimumTrackSprite;
	private Prop_InterfaceSprite _maximumTrackSprite;
	private Prop_InterfaceSprite _thumbSprite;
	private Transform _minimumTrack;
	private Transform _maximumTrack;
	private Transform _thumb;
	private Transform _container;
	/// <summary>
	/// Fraction along the track, kept in [0,1] by the SliderValue setter; 0.5 starts the thumb
	/// centred.
	/// </summary>
	private float _sliderValue = 0.5f;
	/// <summary>
	/// Widest of the three sprites, recomputed by UpdateDisplay and used for anchoring and collider
	/// width.
	/// </summary>
	private float _maxWidth = 1.0f;
	/// <summary>
	/// Half the usable track length in container space, at least 1 so the divisions in OnSliderPan
	/// never hit zero.
	/// </summary>
	private float _halfTrackWidth = 1.0f;
	
	/// <summary>
	/// Reads the public material field; the setter writes both that field and the serialized
	/// _defaultMaterial.
	/// </summary>
	public Material DefaultMaterial {
		get {
			return this.material;
		}
		set {
			this._defaultMaterial = value;
			this.material = value;
		}
	}
	
	public float SliderValue {
		get {
			return this._sliderValue;
		}
		set {
			// Out-of-range input is clamped rather than rejected, e.g. 1.3 becomes 1 and -0.2
			// becomes 0.
			float clampedValue = Mathf.Clamp01(value);
			
			// A near-equal value returns early, so no mesh rebuild and no valueChanged callback
			// occur.
			if(Mathf.Approximately(this._sliderValue, clampedValue)) {
				return;
			}
			
			this._sliderValue = clampedValue;
			Vector3 pos = this.Thumb.localPosition;
			// Maps [0,1] to [-half, +half]; with _halfTrackWidth 50 and value 0.25 the thumb sits
			// at 0.25*100-50 = -25.
			pos.x = (this._sliderValue * (this._halfTrackWidth * 2.0f)) - this._halfTrackWidth;
			this.Thumb.localPosition = pos;
			// The minimum track is clipped to the value fraction, so only its left part shows up
			// to the thumb.
			this.MinimumTrackSprite.MeshGenerator.ClipPosition = this._sliderValue;
			this.MinimumTrackSprite.MeshGenerator.UpdateMesh();
			
			if(this.valueChanged != null) {
				this.valueChanged(this);
			}
		}
	}
	
	/// <summary>
	/// Each lazy getter caches its result; Unity's Object bool test treats a destroyed component as
	/// false, so it is looked up or added again.
	/// </summary>
	private Prop_InterfaceSprite MinimumTrackSprite {
		get {
			if(this._minimumTrackSprite) {
				return this._minimumTrackSprite;
			}
			this._minimumTrackSprite = this.FindOrAdd<Prop_InterfaceSprite>(this.MinimumTrack.gameObject);
			return this._minimumTrackSprite;
		}
	}
	
	private Prop_InterfaceSprite MaximumTrackSprite {
		get {
			if(this._maximumTrackSprite) {
				return this._maximumTrackSprite;
			}
			this._maximumTrackSprite = this.FindOrAdd<Prop_InterfaceSprite>(this.MaximumTrack.gameObject);
			return this._maximumTrackSprite;
		}
	}
	
	private Prop_InterfaceSprite ThumbSprite {
		get {
			if(this._thumbSprite) {
				return this._thumbSprite;
			}
			this._thumbSprite = this.FindOrAdd<Prop_InterfaceSprite>(this.Thumb.gameObject);
			return this._thumbSprite;
		}
	}
	
	/// <summary>
	/// Track and thumb transforms are created under Container, so moving the container moves all
	/// three together.
	/// </summary>
	private Transform MinimumTrack {
		get {
			if(this._minimumTrack) {
				return this._minimumTrack;
			}
			this._minimumTrack = FindOrCreate("MinimumTrack", this.Container);
			this._minimumTrack.localPosition = Vector3.zero;
			return this._minimumTrack;
		}
	}
	
	private Transform MaximumTrack {
		get {
			if(this._maximumTrack) {
				return this._maximumTrack;
			}
			this._maximumTrack = FindOrCreate("MaximumTrack", this.Container);
			// The children get distinct local z values (thumb -10, minimum track 0, maximum track
			// 10) so they sit at separate depths.
			this._maximumTrack.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
			return this._maximumTrack;
		}
	}
	
	private Transform Thumb {
		get {
			if(this._thumb) {
				return this._thumb;
			}
			this._thumb = FindOrCreate("Thumb", this.Container);
			this._thumb.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
			return this._thumb;
		}
	}
	
	private Transform Container {
		get {
			if(this._container) {
				return this._container;
			}
			this._container = FindOrCreate("Container", this.transform);
			return this._container;
		}
	}
	
	protected override void Start() {
		base.Start();
		// requireCollision ties drags to this object's BoxCollider, whose size UpdateDisplay sets.
		Prop_PanGestureRecognizer recognizer = this.FindOrAdd<Prop_PanGestureRecognizer>(this.gameObject);
		recognizer.requireCollision = true;
		recognizer.consumeTouches = true;
		recognizer.gestureRecognizerEventHandler = OnSliderPan;
		this.UpdateDisplay();
	}
	
	/* Private Functions */
	
	private void OnSliderPan(Prop_GestureRecognizer gestureRecognizer) {
		
		// Only movement updates are used; began and ended states leave the value unchanged.
		if(gestureRecognizer.state != Prop_GestureRecognizerState.Changed) {
			return;
		}
		
		// The first touch is converted into container space, where the track spans
		// -_halfTrackWidth to +_halfTrackWidth.
		Vector3 point = this.Container.InverseTransformPoint(gestureRecognizer.gestureTouches[0].position);
		point.x = Mathf.Clamp(point.x, -this._halfTrackWidth, this._halfTrackWidth);
		// Normalises x to [0,1]; with _halfTrackWidth 50 and local x 20 the value is (20+50)/100 =
		// 0.7.
		this.SliderValue = (point.x + this._halfTrackWidth) / (this._halfTrackWidth * 2.0f);
	}
	
	/// <summary>
	/// Atlas name indices 0, 1 and 2 feed the minimum track, maximum track and thumb in that order.
	/// </summary>
	public virtual void UpdateDisplay() {
		this.MinimumTrackSprite.SetAtlasNameAtIndex(this.GetAtlasNameAtIndex(0), 0);
		// Reapplies the current clip so a rebuilt minimum-track mesh still matches the value.
		this.MinimumTrackSprite.MeshGenerator.ClipPosition = this.SliderValue;
		this.MinimumTrackSprite.UpdateMesh();
		this.MinimumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = this.DefaultMaterial;
		
		this.MaximumTrackSprite.SetAtlasNameAtIndex(this.GetAtlasNameAtIndex(1), 0);
		this.MaximumTrackSprite.UpdateMesh();
		this.MaximumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = this.DefaultMaterial;
		
		this.ThumbSprite.SetAtlasNameAtIndex(this.GetAtlasNameAtIndex(2), 0);
		this.ThumbSprite.UpdateMesh();
		this.ThumbSprite.GetComponent<MeshRenderer>().sharedMaterial = this.DefaultMaterial;
		
		float maxHeight = Mathf.Max(Mathf.Max(this.MinimumTrackSprite.Height, this.MaximumTrackSprite.Height), this.ThumbSprite.Height);
		this._maxWidth = Mathf.Max(Mathf.Max(this.MinimumTrackSprite.Width, this.MaximumTrackSprite.Width), this.ThumbSprite.Width);
		// Widths 200, 180 and 30 give _maxWidth 200 and half-track 100; all-zero widths fall back
		// to 1.
		this._halfTrackWidth = Mathf.Max(this._maxWidth / 2.0f, 1.0f);
		Vector3 pos = this.Thumb.localPosition;
		// Repositions the thumb for the new track length while the stored value stays the same.
		pos.x = (this._sliderValue * (this._halfTrackWidth * 2.0f)) - this._halfTrackWidth;
		this.Thumb.localPosition = pos;
		
		// Offsets the container so the chosen anchor corner lands on this object's origin; TopLeft
		// with width 200 and height 31 gives (100, -16).
		switch(this.AnchorPoint) {
			case AnchorPoint.TopLeft:
				this.Container.localPosition = new Vector3(Mathf.FloorToInt(this._maxWidth * 0.5f), Mathf.FloorToInt(maxHeight * -0.5f), 0.0f);
				break;
			case AnchorPoint.TopMiddle:
				this.Container.localPosition = new Vector3(0.0f, Mathf.FloorToInt(maxHeight * -0.5f), 0.0f);
				break;
			case AnchorPoint.TopRight:
				this.Container.localPosition = new Vector3(Mathf.FloorToInt(this._maxWidth * -0.5f), Mathf.FloorToInt(maxHeight * -0.5f), 0.0f);
				break;
			case AnchorPoint.MiddleLeft:
				this.Container.localPosition = new Vector3(Mathf.FloorToInt(this._maxWidth * 0.5f), 0.0f, 0.0f);
				break;
			case AnchorPoint.MiddleMiddle:
				this.Container.localPosition = Vector3.zero;
				break;
			case AnchorPoint.MiddleRight:
				this.Container.localPosition = new Vector3(Mathf.FloorToInt(this._maxWidth * -0.5f), 0.0f, 0.0f);
				break;
			case AnchorPoint.BottomLeft:
				this.Container.localPosition = new Vector3(Mathf.FloorToInt(this._maxWidth * 0.5f), Mathf.FloorToInt(maxHeight * 0.5f), 0.0f);
				break;
			case AnchorPoint.BottomMiddle:
				this.Container.localPosition = new Vector3(0.0f, Mathf.FloorToInt(maxHeight * 0.5f), 0.0f);
				break;
			case AnchorPoint.BottomRight:
				this.Container.localPosition = new Vector3(Mathf.FloorToInt(this._maxWidth * -0.5f), Mathf.FloorToInt(maxHeight * 0.5f), 0.0f);
				break;
		}
		
		BoxCollider collider = this.GetComponent<BoxCollider>();
		// The collider follows the container; adding the thumb width covers the half-thumb that
		// sticks out past each track end.
		collider.center = this.Container.localPosition;
		collider.size = new Vector3(this._maxWidth + this.ThumbSprite.Width, maxHeight, 20.0f);
	}
}
