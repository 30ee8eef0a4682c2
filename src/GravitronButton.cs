/*
 * The large capsule button of the menus. Its parts, built once by CreateParts (Awake calls it, so a
 * button added at run time builds itself), are the "LumaLink/GravButtonSlide" nine-slice centred
 * on the button, a box collider of the same size and a tap recognizer that only takes touches
 * starting on that collider. A completed tap plays the menu click and calls buttonActivated with
 * the button. Closed, the button is squeezed to nothing along x, together with whatever its owner
 * parents under it (its icon) and its collider, so it cannot be tapped; Open slides it back out to
 * full width, with a small overshoot when animated. scale is the owner's screen scale against the
 * 1536-wide layout: the parts are in layout units, and the button opens to that scale.
 */
using System;
using UnityEngine;

public class GravitronButton : MonoBehaviour
{
    public Action<GravitronButton> buttonActivated;
    public float scale = 1f;

    protected Prop_InterfaceNineSliceSprite _background;
    protected Prop_TapGestureRecognizer _tap;

    private Vector2 _size = new Vector2(1030f, 246f);
    private float _duration = 0.3f;

    void Awake()
    {
        CreateParts();
    }

    public void CreateParts()
    {
        if (_background != null)
        {
            return;
        }

        GameObject obj = new GameObject("Background");
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        _background = obj.AddComponent<Prop_InterfaceNineSliceSprite>();
        _background.Size = _size;
        _background.AnchorPoint = AnchorPoint.MiddleMiddle;
        _background.SetAtlasNameAtIndex("LumaLink/GravButtonSlide", 0);
        _background.TopLeftCap = new Vector2(20f, 100f);
        _background.BottomRightCap = new Vector2(20f, 146f);
        _background.renderer.material = Prop_MaterialManager.Instance.MaterialForKey("LumaLink");

        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.center = Vector3.zero;
        box.size = new Vector3(_size.x, _size.y, 10f);

        _tap = gameObject.AddComponent<Prop_TapGestureRecognizer>();
        _tap.requireCollision = true;
        _tap.gestureRecognizerEventHandler = OnTap;
    }

    public void Open()
    {
        Open(true);
    }

    public void Open(bool animated)
    {
        Vector3 open = new Vector3(scale, scale, 1f);
        if (animated)
        {
            transform.ScaleToLocal(open, _duration, Prop_EasingEquations.EaseType.easeOutBack);
        }
        else
        {
            transform.localScale = open;
        }
    }

    public void Close(bool animated)
    {
        Vector3 closed = new Vector3(0f, scale, 1f);
        if (animated)
        {
            transform.ScaleToLocal(closed, _duration, Prop_EasingEquations.EaseType.easeInBack);
        }
        else
        {
            transform.localScale = closed;
        }
    }

    void OnTap(Prop_GestureRecognizer gestureRecognizer)
    {
        if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended)
        {
            return;
        }
        SoundManager.Play(SoundClip.MenuClick);
        if (buttonActivated != null)
        {
            buttonActivated(this);
        }
    }
}
