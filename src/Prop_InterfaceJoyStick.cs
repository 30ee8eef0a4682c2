/*
 * Implements an on-screen analog stick. A child Container holds a base and a thumb, each given a
 * sprite from the first two atlas names, and a pan gesture on the object's sphere collider drags
 * the thumb. While a pan is in its Changed state, the thumb follows the touch, clamped to a circle
 * of half the stick's width. Axis reports that offset divided by the radius, so its length never
 * exceeds 1. Any other gesture state recentres the thumb and zeroes Axis. Start wires the
 * recognizer and then calls UpdateDisplay, which sets the radius.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Joystick")]
[RequireComponent(typeof(SphereCollider))]
public class Prop_InterfaceJoyStick : Prop_InterfaceAtlasItem
{
    [SerializeField]
    protected Vector2 _axis = Vector2.zero;
    [SerializeField]
    protected Material _defaultMaterial;
    protected Prop_InterfaceSprite _joyStickBaseSprite;
    protected Prop_InterfaceSprite _joyStickThumbSprite;
    protected Transform _container;
    protected Transform _joyStickBase;
    protected Transform _joyStickThumb;
    /// <summary>
    /// Radius in the Container's units. Only UpdateDisplay sets it, and it serves as both the clamp
    /// length and the Axis divisor, so UpdateDisplay must run before any pan.
    /// </summary>
    private float _halfWidth;

    public Vector2 Axis
    {
        get
        {
            return _axis;
        }
        set
        {
            _axis = value;
        }
    }

    public Material DefaultMaterial
    {
        get
        {
            return _defaultMaterial;
        }
        set
        {
            _defaultMaterial = value;
        }
    }

    public Prop_InterfaceSprite JoyStickBaseSprite
    {
        get
        {
            if (_joyStickBaseSprite)
            {
                return _joyStickBaseSprite;
            }
            // The sprite component is fetched or added on its child object once and then cached.
            _joyStickBaseSprite = FindOrAdd<Prop_InterfaceSprite>(JoyStickBase.gameObject);
            return _joyStickBaseSprite;
        }
    }

    public Prop_InterfaceSprite JoyStickThumbSprite
    {
        get
        {
            if (_joyStickThumbSprite)
            {
                return _joyStickThumbSprite;
            }
            _joyStickThumbSprite = FindOrAdd<Prop_InterfaceSprite>(JoyStickThumb.gameObject);
            return _joyStickThumbSprite;
        }
    }

    protected Transform Container
    {
        get
        {
            if (_container != null)
            {
                return _container;
            }
            _container = FindOrCreate("Container", transform);
            return _container;
        }
    }

    public Transform JoyStickBase
    {
        get
        {
            if (_joyStickBase)
            {
                return _joyStickBase;
            }
            // The children are found or created by name under Container, so objects that already
            // exist in the scene are reused.
            _joyStickBase = FindOrCreate("JoyStickBase", Container.transform);
            return _joyStickBase;
        }
    }

    public Transform JoyStickThumb
    {
        get
        {
            if (_joyStickThumb)
            {
                return _joyStickThumb;
            }
            _joyStickThumb = FindOrCreate("JoyStickThumb", Container.transform);
            // The thumb sits 50 units further along -z than the base, which keeps the two layers
            // apart; the resets below keep this depth.
            _joyStickThumb.localPosition = new Vector3(0f, 0f, -50f);
            return _joyStickThumb;
        }
    }

    protected override void Start()
    {
        base.Start();
        var panRecognizer = FindOrAdd<Prop_PanGestureRecognizer>(gameObject);
        panRecognizer.gestureRecognizerEventHandler = OnJoyStickPan;
        panRecognizer.requireCollision = true;
        UpdateDisplay();
    }

    public virtual void UpdateDisplay()
    {
        // atlasNames[0] names the base sprite and atlasNames[1] the thumb. A missing or empty
        // entry leaves that sprite as it is.
        if (atlasNames.Count > 0 && atlasNames[0].Length > 0)
        {
            JoyStickBaseSprite.SetAtlasNameAtIndex(atlasNames[0], 0);
            JoyStickBaseSprite.UpdateMesh();
            JoyStickBaseSprite.renderer.sharedMaterial = DefaultMaterial;
            // The stick takes its Size from the base sprite, so the collider and clamp radius
            // below follow the base artwork.
            Size = JoyStickBaseSprite.Size;
        }
        if (atlasNames.Count > 1 && atlasNames[1].Length > 0)
        {
            JoyStickThumbSprite.SetAtlasNameAtIndex(atlasNames[1], 0);
            JoyStickThumbSprite.UpdateMesh();
            JoyStickThumbSprite.renderer.sharedMaterial = DefaultMaterial;
        }
        // Width includes localScale; for example, Size.x 200 at scale 1 gives a radius of 100.
        _halfWidth = Width * 0.5f;
        var sphereCollider = gameObject.GetComponent<SphereCollider>();
        sphereCollider.radius = _halfWidth;
        var offset = Vector3.zero;
        // Moves the Container and the collider centre so the stick's box, not its centre, sits at
        // the anchor. TopLeft with Size 200×200 gives (100, -100), putting the top-left corner at
        // the object's origin. Middle anchors leave the offset at zero.
        if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.TopRight)
        {
            offset.y = Size.y / -2f;
        }
        else if (AnchorPoint == AnchorPoint.BottomLeft || AnchorPoint == AnchorPoint.BottomMiddle || AnchorPoint == AnchorPoint.BottomRight)
        {
            offset.y = Size.y / 2f;
        }
        if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.BottomLeft)
        {
            offset.x = Size.x / 2f;
        }
        else if (AnchorPoint == AnchorPoint.TopRight || AnchorPoint == AnchorPoint.MiddleRight || AnchorPoint == AnchorPoint.BottomRight)
        {
            offset.x = Size.x / -2f;
        }
        Container.localPosition = offset;
        sphereCollider.center = offset;
    }

    protected virtual void OnJoyStickPan(Prop_GestureRecognizer gestureRecognizer)
    {
        if (gestureRecognizer.state == Prop_GestureRecognizerState.Changed)
        {
            // The offset is the first touch's position minus the base's world position.
            var thumbOffset = new Vector2(gestureRecognizer.gestureTouches[0].position.x - JoyStickBase.position.x, gestureRecognizer.gestureTouches[0].position.y - JoyStickBase.position.y);
            // Dividing by the x scale alone turns the offset into local units for both axes, which
            // assumes uniform scale.
            thumbOffset *= 1f / transform.localScale.x;
            // With a radius of 100, an offset of (150, 0) is clamped to (100, 0) and gives Axis
            // (1, 0). An offset of (30, 40) is inside the circle and gives Axis (0.3, 0.4).
            thumbOffset = Vector2.ClampMagnitude(thumbOffset, _halfWidth);
            JoyStickThumb.localPosition = new Vector3(thumbOffset.x, thumbOffset.y, -50f);
            Axis = thumbOffset / _halfWidth;
        }
        else
        {
            // Any state other than Changed, including when the pan begins or ends, returns the
            // thumb to the centre.
            JoyStickThumb.localPosition = new Vector3(0f, 0f, -50f);
            Axis = Vector2.zero;
        }
    }
}
