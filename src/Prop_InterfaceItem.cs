/*
 * Lays out a GUI item on a virtual interface of interfaceWidth by interfaceHeight units, with y
 * pointing up. Position picks a reference point from HorAlignment and VerAlignment: an edge or
 * centre of another item (HorTarget, VerTarget) or of the whole interface. It then adds scaled
 * Padding and rounds. XMin, XMax, YMin, YMax and Center turn that point into a box using
 * AnchorPoint and Width/Height, which are Size times local scale. Targets are read through their
 * own Position, so target chains resolve recursively and must not loop back.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Interface Item")]
public class Prop_InterfaceItem : MonoBehaviour
{
    /// <summary>
    /// These values are static, so they are shared by every item. Alignment without a target is
    /// measured against them.
    /// </summary>
    public static float interfaceWidth = 1024f;
    public static float interfaceHeight = 768f;
    /// <summary>
    /// Each public field like this is what the getter reads. Its setter also writes the underscore
    /// twin, which this class never reads, so assigning the public field directly leaves the twin
    /// out of step.
    /// </summary>
    public Vector2 size = Vector2.zero;
    [SerializeField]
    protected Vector2 _size = Vector2.zero;
    /// <summary>
    /// Reference resolution for AutoScale. Only the smaller and larger of the two values matter, so
    /// 2048×1536 and 1536×2048 behave the same.
    /// </summary>
    [SerializeField]
    protected Vector2 _baseScreenSize = new Vector2(2048f, 1536f);
    public Vector2 padding = Vector2.zero;
    [SerializeField]
    protected Vector2 _padding = Vector2.zero;
    public AnchorPoint anchorPoint = AnchorPoint.MiddleMiddle;
    [SerializeField]
    protected AnchorPoint _anchorPoint = AnchorPoint.MiddleMiddle;
    public HorAlignment horAlignment = HorAlignment.Middle;
    [SerializeField]
    protected HorAlignment _horAlignment = HorAlignment.Middle;
    public VerAlignment verAlignment = VerAlignment.Middle;
    [SerializeField]
    protected VerAlignment _verAlignment = VerAlignment.Middle;
    [SerializeField]
    protected bool _isAutoScaled;
    [SerializeField]
    protected ScaleTarget _scaleTarget;
    [SerializeField]
    protected bool _isAutoPositioned;
    public Prop_InterfaceItem xTarget;
    [SerializeField]
    protected Prop_InterfaceItem _horTarget;
    public Prop_InterfaceItem yTarget;
    [SerializeField]
    protected Prop_InterfaceItem _verTarget;
    [SerializeField]
    protected float _zPosition;

    /// <summary>
    /// Size is in unscaled units; Width and Height apply localScale to it.
    /// </summary>
    public virtual Vector2 Size
    {
        get
        {
            return size;
        }
        set
        {
            _size = value;
            size = value;
        }
    }

    public virtual Vector2 BaseScreenSize
    {
        get
        {
            return _baseScreenSize;
        }
        set
        {
            _baseScreenSize = value;
        }
    }

    public virtual bool IsAutoScaled
    {
        get
        {
            return _isAutoScaled;
        }
        set
        {
            _isAutoScaled = value;
        }
    }

    public virtual ScaleTarget ScaleTarget
    {
        get
        {
            return _scaleTarget;
        }
        set
        {
            _scaleTarget = value;
        }
    }

    public virtual bool IsAutoPositioned
    {
        get
        {
            return _isAutoPositioned;
        }
        set
        {
            _isAutoPositioned = value;
        }
    }

    public virtual Vector2 Padding
    {
        get
        {
            return padding;
        }
        set
        {
            _padding = value;
            padding = value;
        }
    }

    public virtual AnchorPoint AnchorPoint
    {
        get
        {
            return anchorPoint;
        }
        set
        {
            _anchorPoint = value;
            anchorPoint = value;
        }
    }

    public virtual HorAlignment HorAlignment
    {
        get
        {
            return horAlignment;
        }
        set
        {
            _horAlignment = value;
            horAlignment = value;
        }
    }

    public virtual VerAlignment VerAlignment
    {
        get
        {
            return verAlignment;
        }
        set
        {
            _verAlignment = value;
            verAlignment = value;
        }
    }

    public virtual Prop_InterfaceItem HorTarget
    {
        get
        {
            return xTarget;
        }
        set
        {
            _horTarget = value;
            xTarget = value;
        }
    }

    public virtual Prop_InterfaceItem VerTarget
    {
        get
        {
            return yTarget;
        }
        set
        {
            _verTarget = value;
            yTarget = value;
        }
    }

    public virtual float ZPosition
    {
        get
        {
            return _zPosition;
        }
        set
        {
            _zPosition = value;
        }
    }

    /// <summary>
    /// For example, HorAlignment.Right with no target gives x = 1024, and a Padding.x of -20 at
    /// local scale 0.5 adds -10, giving 1014. VerAlignment.Top with no target gives y = 768, the
    /// top edge.
    /// </summary>
    public virtual Vector2 Position
    {
        get
        {
            var position = Vector2.zero;
            switch (HorAlignment)
            {
                case HorAlignment.Left:
                    position.x = HorTarget ? HorTarget.XMin : 0f;
                    break;
                case HorAlignment.Middle:
                    position.x = HorTarget ? HorTarget.Center.x : interfaceWidth / 2f;
                    break;
                case HorAlignment.Right:
                    position.x = HorTarget ? HorTarget.XMax : interfaceWidth;
                    break;
            }
            switch (VerAlignment)
            {
                case VerAlignment.Top:
                    position.y = VerTarget ? VerTarget.YMax : interfaceHeight;
                    break;
                case VerAlignment.Middle:
                    position.y = VerTarget ? VerTarget.Center.y : interfaceHeight / 2f;
                    break;
                case VerAlignment.Bottom:
                    position.y = VerTarget ? VerTarget.YMin : 0f;
                    break;
            }
            // Padding is given in unscaled units and scales with the item, so it should be applied
            // after AutoScale has set localScale.
            position.x += Padding.x * transform.localScale.x;
            position.y += Padding.y * transform.localScale.y;
            // Rounding keeps the reference point on whole interface units.
            position.x = Mathf.RoundToInt(position.x);
            position.y = Mathf.RoundToInt(position.y);
            return position;
        }
    }

    /// <summary>
    /// For a middle anchor with odd Width, Center sits half a unit right of Position. Width 101 at
    /// x 500 gives XMin 450 and centre 500.5.
    /// </summary>
    public virtual Vector2 Center
    {
        get
        {
            return new Vector2(XMin + Width * 0.5f, YMin + Height * 0.5f);
        }
    }

    public virtual float Width
    {
        get
        {
            return Size.x * transform.localScale.x;
        }
    }

    public virtual float Height
    {
        get
        {
            return Size.y * transform.localScale.y;
        }
    }

    /// <summary>
    /// For middle anchors, the left half is floored here and the right half is ceiled in XMax, so
    /// XMax - XMin equals Width. Width 101 at x 500 gives 450 and 551.
    /// </summary>
    public virtual float XMin
    {
        get
        {
            if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.BottomLeft)
            {
                return Position.x;
            }
            if (AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.BottomMiddle)
            {
                return Position.x - Mathf.Floor(Width * 0.5f);
            }
            return Position.x - Width;
        }
    }

    /// <summary>
    /// Top anchors treat Position.y as the top edge, so YMin lies Height below it. Bottom anchors
    /// treat Position.y as the bottom edge.
    /// </summary>
    public virtual float YMin
    {
        get
        {
            if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.TopRight)
            {
                return Position.y - Height;
            }
            if (AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.MiddleRight)
            {
                return Position.y - Mathf.Floor(Height * 0.5f);
            }
            return Position.y;
        }
    }

    public virtual float XMax
    {
        get
        {
            if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.BottomLeft)
            {
                return Position.x + Width;
            }
            if (AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.BottomMiddle)
            {
                return Position.x + Mathf.Ceil(Width * 0.5f);
            }
            return Position.x;
        }
    }

    public virtual float YMax
    {
        get
        {
            if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.TopRight)
            {
                return Position.y;
            }
            if (AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.MiddleRight)
            {
                return Position.y + Mathf.Ceil(Height * 0.5f);
            }
            return Position.y + Height;
        }
    }

    /// <summary>
    /// Computes the same anchored corners as the card mesh in local, unscaled units. TransformPoint
    /// then applies scale, rotation and parent transforms, and the main camera projects the result.
    /// The Rect's y is the lower edge in screen pixels, because screen y counts up from the bottom.
    /// </summary>
    public virtual Rect ScreenRect
    {
        get
        {
            float topLeftX = 0f;
            if (AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.BottomMiddle)
            {
                topLeftX -= Mathf.Floor(Size.x * 0.5f);
            }
            else if (AnchorPoint == AnchorPoint.TopRight || AnchorPoint == AnchorPoint.MiddleRight || AnchorPoint == AnchorPoint.BottomRight)
            {
                topLeftX -= Size.x;
            }
            float topLeftY = 0f;
            if (AnchorPoint == AnchorPoint.MiddleLeft || AnchorPoint == AnchorPoint.MiddleMiddle || AnchorPoint == AnchorPoint.MiddleRight)
            {
                topLeftY -= Mathf.Floor(Size.y * 0.5f);
            }
            else if (AnchorPoint == AnchorPoint.TopLeft || AnchorPoint == AnchorPoint.TopMiddle || AnchorPoint == AnchorPoint.TopRight)
            {
                topLeftY -= Size.y;
            }
            float bottomRightX = topLeftX + Size.x;
            float bottomRightY = topLeftY + Size.y;
            Vector2 unProjectedTopLeft = transform.TransformPoint(new Vector2(topLeftX, topLeftY));
            Vector2 unProjectedBottomRight = transform.TransformPoint(new Vector2(bottomRightX, bottomRightY));
            Vector2 topLeft = Camera.mainCamera.WorldToScreenPoint(unProjectedTopLeft);
            Vector2 bottomRight = Camera.mainCamera.WorldToScreenPoint(unProjectedBottomRight);
            return new Rect(topLeft.x, topLeft.y, bottomRight.x - topLeft.x, bottomRight.y - topLeft.y);
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        // Scaling runs before positioning because Position reads transform.localScale for padding.
        if (IsAutoScaled)
        {
            AutoScale();
        }
        if (IsAutoPositioned)
        {
            AutoPosition();
        }
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Returns the named child of objParent, creating it if absent. A new child gets an identity
    /// local transform, so it sits on the parent's origin with the parent's orientation and scale.
    /// </summary>
    protected virtual Transform FindOrCreate(string objName, Transform objParent)
    {
        // Transform.Find matches a child by name, and a name containing '/' is treated as a path.
        Transform obj = objParent.Find(objName);
        if (obj)
        {
            return obj;
        }
        obj = new GameObject(objName).transform;
        obj.parent = objParent;
        obj.localPosition = Vector3.zero;
        obj.localEulerAngles = Vector3.zero;
        obj.localScale = Vector3.one;
        return obj;
    }

    /// <summary>
    /// Returns the component of type TResult already on obj, adding one only when none is found.
    /// </summary>
    protected virtual TResult FindOrAdd<TResult>(GameObject obj) where TResult: Component
    {
        var result = obj.GetComponent<TResult>();
        if (!result)
        {
            result = obj.AddComponent<TResult>();
        }
        return result;
    }

    public virtual void AutoPosition()
    {
        // Writes local coordinates, so Position's interface units are taken in the parent's space.
        transform.localPosition = new Vector3(Position.x, Position.y, ZPosition);
    }

    /// <summary>
    /// Uses zPos for this placement only; ZPosition is left unchanged.
    /// </summary>
    public virtual void AutoPosition(float zPos)
    {
        transform.localPosition = new Vector3(Position.x, Position.y, zPos);
    }

    /// <summary>
    /// With the default base of 2048×1536 on a 1136×640 landscape screen, MaxAxis gives 1136/2048 ≈
    /// 0.555 on both axes and MinAxis gives 640/1536 ≈ 0.417. The default case scales x by 0.555
    /// and y by 0.417, stretching the item. Z scale is always set to 1, and a zero base axis makes
    /// its ratio infinite.
    /// </summary>
    public virtual void AutoScale()
    {
        float baseMin = Mathf.Min(BaseScreenSize.x, BaseScreenSize.y);
        float baseMax = Mathf.Max(BaseScreenSize.x, BaseScreenSize.y);
        float currentMin = Mathf.Min(Screen.width, Screen.height);
        float currentMax = Mathf.Max(Screen.width, Screen.height);
        switch (ScaleTarget)
        {
            case ScaleTarget.MaxAxis:
                float maxRatio = currentMax / baseMax;
                transform.localScale = new Vector3(maxRatio, maxRatio, 1f);
                break;
            case ScaleTarget.MinAxis:
                float minRatio = currentMin / baseMin;
                transform.localScale = new Vector3(minRatio, minRatio, 1f);
                break;
            default:
                // Any ScaleTarget other than MaxAxis and MinAxis scales each axis separately,
                // giving the longer screen axis the ratio of the longer base axis. In portrait the
                // assignments swap, so x still follows the shorter side.
                if (Screen.width > Screen.height)
                {
                    transform.localScale = new Vector3(currentMax / baseMax, currentMin / baseMin, 1f);
                }
                else
                {
                    transform.localScale = new Vector3(currentMin / baseMin, currentMax / baseMax, 1f);
                }
                break;
        }
    }
}
