/*
 * Adds press, release and drag handling to a sprite. Each On* handler ignores calls while
 * Disabled, moves State where the gesture implies a new state, and then fires the matching Action.
 * The State setter fires StateChanged only on a real change, and because _state starts as Unknown,
 * the first assignment of any other state always fires it. A release counts as a button click only
 * if the control was Active, that is pressed, just before it.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Sprite-Based Control")]
public class Prop_InterfaceControl : Prop_InterfaceSprite
{
    [SerializeField]
    protected Prop_GuiControlState _state = Prop_GuiControlState.Unknown;

    public System.Action<Prop_InterfaceControl> Press;
    public System.Action<Prop_InterfaceControl> Release;
    public System.Action<Prop_InterfaceControl> ReleaseOutside;
    public System.Action<Prop_InterfaceControl> ReleaseAsButton;
    public System.Action<Prop_InterfaceControl> DragEnter;
    public System.Action<Prop_InterfaceControl> DragOver;
    public System.Action<Prop_InterfaceControl> DragExit;
    public System.Action<Prop_InterfaceControl> StateChanged;

    public virtual Prop_GuiControlState State
    {
        get
        {
            return _state;
        }
        set
        {
            if (_state == value)
            {
                return;
            }
            _state = value;
            if (StateChanged != null)
            {
                StateChanged(this);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        // Pads the atlas name list to four entries and makes sure a BoxCollider exists.
        PadAtlasNames(4);
        FindOrAdd<BoxCollider>(gameObject);
    }

    protected virtual void OnPress()
    {
        if (State == Prop_GuiControlState.Disabled)
        {
            return;
        }
        // Setting State first means StateChanged subscribers run before Press subscribers.
        State = Prop_GuiControlState.Active;
        if (Press != null)
        {
            Press(this);
        }
    }

    protected virtual void OnRelease()
    {
        if (State == Prop_GuiControlState.Disabled)
        {
            return;
        }
        // Read before State is reset, since the click test below needs the state the press left
        // behind.
        var previousState = State;
        State = Prop_GuiControlState.Normal;
        if (Release != null)
        {
            Release(this);
        }
        if (previousState == Prop_GuiControlState.Active)
        {
            OnReleaseAsButton();
        }
    }

    /// <summary>
    /// Leaves State as it was; only the event fires.
    /// </summary>
    protected virtual void OnReleaseOutside()
    {
        if (State == Prop_GuiControlState.Disabled)
        {
            return;
        }
        if (ReleaseOutside != null)
        {
            ReleaseOutside(this);
        }
    }

    /// <summary>
    /// There is no Disabled check here; OnRelease performs it before calling.
    /// </summary>
    protected virtual void OnReleaseAsButton()
    {
        if (ReleaseAsButton != null)
        {
            ReleaseAsButton(this);
        }
    }

    protected virtual void OnDragEnter()
    {
        if (State == Prop_GuiControlState.Disabled)
        {
            return;
        }
        State = Prop_GuiControlState.Over;
        if (DragEnter != null)
        {
            DragEnter(this);
        }
    }

    /// <summary>
    /// Unlike enter and exit, this handler leaves State unchanged.
    /// </summary>
    protected virtual void OnDragOver()
    {
        if (State == Prop_GuiControlState.Disabled)
        {
            return;
        }
        if (DragOver != null)
        {
            DragOver(this);
        }
    }

    protected virtual void OnDragExit()
    {
        if (State == Prop_GuiControlState.Disabled)
        {
            return;
        }
        State = Prop_GuiControlState.Normal;
        if (DragExit != null)
        {
            DragExit(this);
        }
    }
}
