/*
 * Scrollable view that moves a Scroller child by an Offset in response to pan gestures, with
 * momentum and a rubber-band overshoot past the edges. Size, ScrollSize and AnchorPoint feed
 * UpdateOrigin, which places the Scroller for the anchor, and UpdateRange, which derives the
 * normal offset limits and the wider bounce limits. OnPan drives Scroll while a touch that began
 * inside ScreenRect is held. Once it is released, Update calls Decelerate every frame, which keeps
 * scrolling by a shrinking velocity and lets Bounce pull the offset back inside its limits.
 * scrollAreaDidScroll is raised after scrolls that move at least one unit and after each ScrollTo
 * call.
 */
using System;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Scroll Area")]
public class Prop_InterfaceScrollArea : Prop_InterfaceItem
{
    public System.Action<Prop_InterfaceScrollArea> scrollAreaDidScroll;
    [SerializeField]
    protected Transform _scroller;
    [SerializeField]
    protected Prop_PanGestureRecognizer _panRecognizer;
    protected Boolean _userInteraction = false;
    [SerializeField]
    protected Boolean _scrollsHorizontally = true;
    [SerializeField]
    protected Boolean _scrollsVertically = true;
    [SerializeField]
    protected Vector2 _scrollSize = Vector2.zero;
    protected Vector2 _offset = Vector2.zero;
    protected Vector2 _origin = Vector2.zero;
    protected Vector2 _minOffset = Vector2.zero;
    protected Vector2 _minBounce = Vector2.zero;
    protected Vector2 _maxOffset = Vector2.zero;
    protected Vector2 _maxBounce = Vector2.zero;
    protected Vector2 _startOffset = Vector2.zero;
    protected Vector2 _targetOffset = Vector2.zero;
    protected Vector2 _velocity = Vector2.zero;
    /// <summary>
    /// Fraction of velocity removed per second of frame time in Decelerate.
    /// </summary>
    private float _decelerationRate = 0.998f;
    
    public Transform Scroller
    {
        get
        {
            if (_scroller)
            {
                return _scroller;
            }
            _scroller = this.FindOrCreate("Scroller", this.transform);
            return _scroller;
        }
    }
    public Prop_PanGestureRecognizer PanRecognizer
    {
        get
        {
            if (_panRecognizer)
            {
                return _panRecognizer;
            }
            _panRecognizer = this.FindOrAdd<Prop_PanGestureRecognizer>(this.gameObject);
            return _panRecognizer;
        }
    }
    public Boolean ScrollsHorizontally
    {
        get { return _scrollsHorizontally; }
        set { _scrollsHorizontally = value; }
    }
    public Boolean ScrollsVertically
    {
        get { return _scrollsVertically; }
        set { _scrollsVertically = value; }
    }
    public virtual Vector2 ScrollSize
    {
        get { return _scrollSize; }
        // Setting ScrollSize raises it to at least Size on each axis before the limits are
        // recomputed.
        set { _scrollSize = value; this.ClampScrollSize(); this.UpdateRange(); }
    }
    public virtual Vector2 Offset
    {
        get { return _offset; }
        set 
        {
            // Clamps to the bounce limits, not the normal ones, so the view can overshoot while
            // being dragged or while springing back.
            float x = Mathf.Clamp(value.x, _minBounce.x, _maxBounce.x);
            float y = Mathf.Clamp(value.y, _minBounce.y, _maxBounce.y);
            _offset = new Vector2(x, y);
            this.Scroller.localPosition = _origin + _offset;
        }
    }
    public override Vector2 Size
    {
        get
        {
            return base.Size;
        }
        set
        {
            // The order matters: the scroll size is clamped to the new view size before the origin
            // and the limits that depend on it are recomputed.
            base.Size = value;
            this.ClampScrollSize();
            this.UpdateOrigin();
            this.UpdateRange();
        }
    }
    public override AnchorPoint AnchorPoint
    {
        get
        {
            return base.AnchorPoint;
        }
        set
        {
            base.AnchorPoint = value;
            this.UpdateOrigin();
        }
    }
    


    protected override void Start()
    {
        base.Start();
        // The recognizer lives on this GameObject and is found or added on first access.
        PanRecognizer.enabled = true;
        PanRecognizer.gestureRecognizerEventHandler += OnPan;
        this.UpdateOrigin();
        this.UpdateRange();
    }
    protected override void Update()
    {
        this.Decelerate();
    }


    protected virtual void OnPan(Prop_GestureRecognizer gestureRecognizer)
    {
        // Interaction only starts if the first touch of a beginning pan lies inside this area's
        // screen rectangle. Pans that start elsewhere are ignored until the next Began.
        if (PanRecognizer.state == Prop_GestureRecognizerState.Began)
        {            
            if (this.ScreenRect.Contains(PanRecognizer.gestureTouches[0].position))
            {                
                _userInteraction = true;
                _velocity = PanRecognizer.deltaTranslation;
            }
        }

        if (!_userInteraction)
        {
            return;
        }
        if (PanRecognizer.state == Prop_GestureRecognizerState.Began ||  PanRecognizer.state == Prop_GestureRecognizerState.Changed)
        {
            // Velocity is a running average weighted two to one toward the old value: from (0,
            // 30), a delta of (0, 0) gives (0, 20).
            _velocity = (2 * _velocity + this.PanRecognizer.deltaTranslation) / 3;
            this.Scroll(PanRecognizer.deltaTranslation);
        }
        else
        {
            // Any other state ends the drag. Velocity on a locked axis is dropped, and
            // deceleration starts at once instead of waiting for the next Update.
            _userInteraction = false;
            if (!_scrollsHorizontally)
            {
                _velocity.x = 0;
            }
            if (!_scrollsVertically)
            {
                _velocity.y = 0;
            }
            this.Decelerate();
        }
    }
    protected virtual void AnimationUpdate(Prop_AnimationControl animControl)
    {
        if (animControl.IsPlaying())
        {
            // Interpolates from _startOffset to _targetOffset by the animation's current value and
            // scrolls by the difference, so rubber-band damping and the scroll event still apply.
            Vector2 offsetVector = (_startOffset * (1 - animControl.currentValue)) + (_targetOffset * animControl.currentValue);
            this.Scroll(offsetVector - Offset);
        }
    }
    protected virtual void AnimationComplete(Prop_AnimationControl animControl)
    {
        // Settles the offset inside the normal limits once the animation ends.
        float x = Mathf.Clamp(this.Offset.x, this._minOffset.x, this._maxOffset.x);
        float y = Mathf.Clamp(this.Offset.y, this._minOffset.y, this._maxOffset.y);
        this.Offset = new Vector2(x, y);
    }
    public virtual void ScrollToTop()
    {
        _userInteraction = false;
        _velocity = Vector2.zero;
        // An offset of zero is the top-left of the content, since from there x only goes negative
        // and y only goes positive.
        this.Offset = Vector2.zero;
        if (scrollAreaDidScroll != null)
        {
            scrollAreaDidScroll(this);
        }
    }
    public virtual void ScrollToPosition(Vector2 position)
    {
        _userInteraction = false;
        _velocity = Vector2.zero;
        // The target is clamped to the normal limits, not the bounce ones, and the event fires
        // even if nothing moved.
        float x = Mathf.Clamp(position.x, _minOffset.x, _maxOffset.x);
        float y = Mathf.Clamp(position.y, _minOffset.y, _maxOffset.y);
        this.Offset = new Vector2(x, y);


        if (scrollAreaDidScroll != null)
        {
            scrollAreaDidScroll(this);
        }
    }
    protected virtual void ClampScrollSize()
    {
        if (_scrollSize.x < _size.x)
        {
            _scrollSize.x = _size.x;
        }
        if (_scrollSize.y < _size.y)
        {
            _scrollSize.y = _size.y;
        }
    }

    /// <summary>
    /// Moves the Scroller so the content's top-left starts at the view's top-left for each anchor.
    /// Example: MiddleMiddle with Size (300, 201) gives origin (FloorToInt(-150),
    /// FloorToInt(100.5)) = (-150, 100).
    /// </summary>
    protected virtual void UpdateOrigin()
    {
        switch (this.AnchorPoint)
        {
            case AnchorPoint.TopLeft:
                _origin = Vector2.zero;
                break;
            case AnchorPoint.TopMiddle:
                _origin = new Vector2(Mathf.FloorToInt(this.Size.x * -0.5f), 0);
                break;
            case AnchorPoint.TopRight:
                _origin = new Vector2(-this.Size.x, 0);
                break;
            case AnchorPoint.MiddleLeft:
                _origin = new Vector2(0f, Mathf.FloorToInt(this.Size.y * 0.5f));
                break;
            case AnchorPoint.MiddleMiddle:
                _origin = new Vector2(Mathf.FloorToInt(this.Size.x * -0.5f), Mathf.FloorToInt(this.Size.y * 0.5f));
                break;
            case AnchorPoint.MiddleRight:
                _origin = new Vector2(-this.Size.x, Mathf.FloorToInt(this.Size.y * 0.5f));
                break;
            case AnchorPoint.BottomLeft:
                _origin = new Vector2(0f, this.Size.y);
                break;
            case AnchorPoint.BottomMiddle:
                _origin = new Vector2(Mathf.FloorToInt(this.Size.x * -0.5f), this.Size.y);
                break;
            case AnchorPoint.BottomRight:
                _origin = new Vector2(-this.Size.x, this.Size.y);
                break;
        }
        this.Scroller.localPosition = _origin + this.Offset;
    }
    /// <summary>
    /// Example: Size (300, 200) and ScrollSize (300, 800) give normal limits of x 0..0 and y
    /// 0..600. The bounce limits are x -150..150 and y -100..700, half the view beyond each end.
    /// </summary>
    protected virtual void UpdateRange()
    {
        _minOffset = new Vector2(this.Size.x - this.ScrollSize.x, 0);
        _maxOffset = new Vector2(0, this.ScrollSize.y - this.Size.y);
        _minBounce = new Vector2(_minOffset.x - (this.Size.x * 0.5f), (this.Size.y * -0.5f));
        _maxBounce = new Vector2((this.Size.x * 0.5f), _maxOffset.y + (this.Size.y * 0.5f));
    }
    private void Scroll(Vector2 scrollAmount)
    {
        Vector2 oldOffset = this.Offset;
        // Per-axis damping factor. It is 0 on a locked axis; past a limit while pushing further
        // out, it falls from 1 toward 0 as the overshoot nears the bounce limit. Example: a y
        // limit of 600, bounce limit of 700, offset of 650 and a positive push give 1 - 50/100 =
        // 0.5.
        Vector2 scrollVelocity = Vector2.one;
        if (!this.ScrollsHorizontally)
        {
            scrollVelocity.x = 0;
        }
        else
        {
            if (this.Offset.x < _minOffset.x && scrollAmount.x < 0)
            {
                float maxDelta = _minOffset.x - _minBounce.x;
                float delta = _minOffset.x - this.Offset.x;
                scrollVelocity.x = 1 - Mathf.Clamp01(delta / maxDelta);
            }
            if (this.Offset.x > _maxOffset.x && scrollAmount.x > 0)
            {
                float maxDelta = _maxBounce.x - _maxOffset.x;
                float delta = this.Offset.x - _maxOffset.x;
                scrollVelocity.x = 1 - Mathf.Clamp01(delta / maxDelta);
            }
        }
        if (!this.ScrollsVertically)
        {
            scrollVelocity.y = 0;
        }
        else
        {
            if (this.Offset.y > _maxOffset.y && scrollAmount.y > 0)
            {
                float maxDelta = _maxBounce.y - _maxOffset.y;
                float delta = this.Offset.y - _maxOffset.y;
                scrollVelocity.y = 1 - Mathf.Clamp01(delta / maxDelta);
            }
            if (this.Offset.y < _minOffset.y && scrollAmount.y < 0)
            {
                float maxDelta = _minOffset.y - _minBounce.y;
                float delta = _minOffset.y - this.Offset.y;
                scrollVelocity.y = 1 - Mathf.Clamp01(delta / maxDelta);
            }
        }

        Vector2 scrollDistance = new Vector2(scrollAmount.x * scrollVelocity.x, scrollAmount.y * scrollVelocity.y);
        // Velocity is damped by the same factor, so momentum dies out against the edges and on
        // locked axes.
        _velocity = Vector2.Scale(_velocity, scrollVelocity);
        this.Offset += scrollDistance;
        this.Bounce();
        // Only moves of at least one unit on either axis raise scrollAreaDidScroll.
        if (Mathf.Abs(oldOffset.x - this.Offset.x) >= 1 || Mathf.Abs(oldOffset.y - this.Offset.y) >= 1)
        {
            if (scrollAreaDidScroll != null)
            {
                scrollAreaDidScroll(this);
            }
        }


    }
    private void Decelerate()
    {
        if(_userInteraction) { return; }
        Boolean outOfBounds = ((this.Offset.x < _minOffset.x - float.Epsilon) ||
            (this.Offset.x > _maxOffset.x + float.Epsilon) ||
            (this.Offset.y > _maxOffset.y + float.Epsilon) ||
            (this.Offset.y < _minOffset.y - float.Epsilon));
        // Keeps running while outside the limits even with no velocity, so Bounce can bring the
        // view back. Otherwise it stops once both velocity components are at most 1.
        if (outOfBounds || Mathf.Abs(_velocity.x) > 1 || Mathf.Abs(_velocity.y) > 1)
        {
            // The removed fraction is rate times frame time, so at 0.016 s the velocity keeps
            // about 98.4 percent. The remaining velocity is then scrolled as a per-frame distance.
            Vector2 deceleration = _velocity * _decelerationRate * Time.deltaTime;
            _velocity -= deceleration;
            this.Scroll(_velocity);
        }
    }
    private void Bounce()
    {
        // Skipped during a drag so the user can hold the view past an edge.
        if (_userInteraction) { return; }

        if (this.Offset.x < _minOffset.x - float.Epsilon)
        {
            Vector2 offset = this.Offset;
            // Each call closes 5 × deltaTime of the overshoot: at 100 units past the edge and 0.02
            // s, it closes 10 units.
            offset.x += (_minOffset.x - this.Offset.x) * Time.deltaTime * 5;
            this.Offset = offset;
        }
        else if (this.Offset.x > _maxOffset.x + float.Epsilon)
        {
            Vector2 offset = this.Offset;
            offset.x -= (this.Offset.x - _maxOffset.x) * Time.deltaTime * 5;
            this.Offset = offset;
        }
        if (this.Offset.y > _maxOffset.y + float.Epsilon)
        {
            Vector2 offset = this.Offset;
            offset.y -= (this.Offset.y - _maxOffset.y) * Time.deltaTime * 5;
            this.Offset = offset;
        }
        else if (this.Offset.y < _minOffset.y - float.Epsilon)
        {
            Vector2 offset = this.Offset;
            offset.y += (_minOffset.y - this.Offset.y) * Time.deltaTime * 5;
            this.Offset = offset;
        }
    }
    
}
