/*
 * Each frame this turns either real touches or the mouse into one Prop_GestureTouch per finger,
 * stored in GestureTouches. On desktop, holding Alt adds a second finger that mirrors the mouse.
 * Each touch is raycast through the listed cameras, and press, drag and release messages go to the
 * transforms it hits. Every touch is then passed to each registered recognizer, and after that
 * each recognizer's Evaluate runs. Recognizer enable and disable events are only queued when
 * raised, and the list changes at the end of Update, after every loop over recognizers has
 * finished. When the touch count falls to zero, the touch map is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Propulsion/Gesture Recognizer/Gesture Manager")]
public class Prop_GestureManager : MonoBehaviour
{
    private int lastFrameTouchCount;
    private int thisFrameTouchCount;
    private bool secondTouch;
    [SerializeField]
    private int _touchTrackCount = 10;
    public int TouchTrackCount
    {
        get { return _touchTrackCount; }
        set { _touchTrackCount = value; }
    }

    public static event System.Action<Prop_GestureManager> TouchesStarted;
    public static event System.Action<Prop_GestureManager> TouchesEnded;
    public static event System.EventHandler HardwareBackButtonEvent;
    public static event System.EventHandler HardwareHomeButtonEvent;

    /// <summary>
    /// Keyed by fingerId for real touches, or by slot index 0–5 for mouse input. Entries are
    /// created on first lookup and kept across frames until the whole map is cleared.
    /// </summary>
    public Dictionary<int, Prop_GestureTouch> GestureTouches = new Dictionary<int, Prop_GestureTouch>();
    public bool handleRayCasts = true;
    /// <summary>
    /// Paired by index with layerMasks, so layerMasks needs at least as many entries as there are
    /// cameras for the raycast loops to index it.
    /// </summary>
    public List<Camera> raycastCameras = new List<Camera>();
    public List<LayerMask> layerMasks = new List<LayerMask>();
    [HideInInspector]
    public List<Prop_GestureRecognizer> recognizers = new List<Prop_GestureRecognizer>();
    [HideInInspector]
    private List<GestureNotice> notices = new List<GestureNotice>();
    /// <summary>
    /// simulatedTouchPivot is the mirror centre, simulatedTouchPoint is the mouse reflected through
    /// it, and lastMousePoint is the mouse position from the previous frame, used for
    /// Shift-dragging the pivot.
    /// </summary>
    private Vector2 simulatedTouchPivot = Vector2.zero;
    private Vector2 simulatedTouchPoint = Vector2.zero;
    private Vector2 lastMousePoint = Vector2.zero;

    void Start()
    {
        // With no cameras set, this falls back to Camera.main with mask -1 (all bits set, so every
        // layer), which keeps both lists the same length.
        if (raycastCameras.Count == 0)
        {
            LayerMask mask = -1;
            layerMasks.Add(mask);
            raycastCameras.Add(Camera.main);
        }
    }

    void Update()
    {
        HandleHardwareButtons();
        thisFrameTouchCount = 0;
        // Real touches are used on mobile, or anywhere once two or more touches exist. With a
        // single touch on desktop, mouse emulation is used instead.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Input.touchCount >= 2)
        {
            HandleTouches();
        }
        else
        {
            HandleInput();
        }
        // Fires only on the transition from zero touches to some. For example, a count of 0 then 2
        // raises it once, and a later frame with 3 does not raise it again.
        if (lastFrameTouchCount == 0 && thisFrameTouchCount > 0)
        {
            if (TouchesStarted != null)
            {
                TouchesStarted(this);
            }
        }
        // Runs after all TouchEvent calls of this frame, so each recognizer evaluates with every
        // touch already delivered.
        for (int i = 0; i < recognizers.Count; i++)
        {
            Prop_GestureRecognizer recognizer = recognizers[i];
            if (recognizer)
            {
                recognizer.Evaluate();
            }
        }
        // TouchesEnded still sees the last touch states, because the map is cleared only after the
        // event.
        if (lastFrameTouchCount > 0 && thisFrameTouchCount == 0)
        {
            if (TouchesEnded != null)
            {
                TouchesEnded(this);
            }
            GestureTouches.Clear();
        }
        lastFrameTouchCount = thisFrameTouchCount;
        // Queued notices apply in order, so a later notice for the same recognizer wins. The list
        // is then re-sorted with the recognizers' own ordering.
        if (notices.Count > 0)
        {
            for (int i = 0; i < notices.Count; i++)
            {
                GestureNotice notice = notices[i];
                if (notice.manage)
                {
                    if (!recognizers.Contains(notice.recognizer))
                    {
                        recognizers.Add(notice.recognizer);
                    }
                }
                else if (recognizers.Contains(notice.recognizer))
                {
                    recognizers.Remove(notice.recognizer);
                }
            }
            notices.Clear();
            recognizers.Sort();
        }
    }

    void OnEnable()
    {
        // Collects every active recognizer in the scene. The Contains check keeps entries unique
        // when OnEnable runs again.
        foreach (Prop_GestureRecognizer element in FindObjectsOfType(typeof(Prop_GestureRecognizer)) 
            as Prop_GestureRecognizer[])
        {
            if (!recognizers.Contains(element)) { recognizers.Add(element); }
        }
        recognizers.Sort();
        Prop_GestureRecognizer.gestureEnabled += OnGestureEnabled;
        Prop_GestureRecognizer.gestureDisabled += OnGestureDisabled;
    }

    void OnDisable()
    {
        Prop_GestureRecognizer.gestureEnabled -= OnGestureEnabled;
        Prop_GestureRecognizer.gestureDisabled -= OnGestureDisabled;
        // Clearing is safe across re-enables, because OnEnable rebuilds the list from the scene.
        recognizers.Clear();
    }

    void OnGestureEnabled(Prop_GestureRecognizer recognizer)
    {
        GestureNotice notice = new GestureNotice(true, recognizer);
        notices.Add(notice);
    }

    void OnGestureDisabled(Prop_GestureRecognizer recognizer)
    {
        GestureNotice notice = new GestureNotice(false, recognizer);
        notices.Add(notice);
    }

    /// <summary>
    /// Returns the stored object when the id is known, otherwise creates and stores one. Repeated
    /// calls with the same id therefore share state across frames.
    /// </summary>
    public Prop_GestureTouch GetGestureTouch(int fingerID)
    {
        if (GestureTouches.ContainsKey(fingerID))
        {
            return GestureTouches[fingerID];
        }
        Prop_GestureTouch t = new Prop_GestureTouch();
        GestureTouches.Add(fingerID, t);
        return t;
    }

    /// <summary>
    /// A null transform is skipped, and targets without a matching method are not treated as an
    /// error.
    /// </summary>
    void SendMessage(Transform t, string m)
    {
        if (t)
        {
            t.SendMessage(m, SendMessageOptions.DontRequireReceiver);
        }
    }

    void HandleTouches()
    {
        if (Input.touchCount == 0)
            return;

        // Counts every touch, including those past TouchTrackCount that are never processed.
        thisFrameTouchCount = Input.touchCount;
        for (int i = 0, l = Mathf.Min(Input.touches.Length, TouchTrackCount); i < l; i++)
        {
            Touch p = Input.touches[i];
            if (p.fingerId < 0)
                continue;

            Prop_GestureTouch gestureTouch = GetGestureTouch(p.fingerId);
            gestureTouch.phase = p.phase;
            gestureTouch.position = p.position;

            // Captured before this frame's raycast so the drag messages can tell whether the touch
            // has moved onto a different object.
            Transform previousHit = gestureTouch.hit.transform;
            RaycastHit hit = new RaycastHit();
            // A nonzero hotControl means an IMGUI control holds the pointer. Scene hits are then
            // cleared instead of raycast.
            if (!handleRayCasts || GUIUtility.hotControl != 0)
            {
                gestureTouch.hitSuccess = false;
                gestureTouch.hit = hit;
            }
            else
            {
                // The first camera whose ray hits wins. If none hits, hitSuccess is false and hit
                // keeps the last camera's empty result.
                for (int k = 0; k < raycastCameras.Count; k++)
                {
                    Ray r = raycastCameras[k].ScreenPointToRay(new Vector3(p.position.x, p.position.y, 0));
                    gestureTouch.hitSuccess = Physics.Raycast(r, out hit, Mathf.Infinity, layerMasks[k].value);
                    gestureTouch.hit = hit;
                    if (gestureTouch.hitSuccess)
                    {
                        break;
                    }
                }
            }
            gestureTouch.deltaTime = p.deltaTime;
            // Began resets the start data and lifeSpan to 0, and sends OnPress only when something
            // was hit.
            if (p.phase == TouchPhase.Began)
            {
                gestureTouch.fingerId = p.fingerId;
                gestureTouch.startPosition = p.position;
                gestureTouch.startHit = hit;
                gestureTouch.startHitSuccess = gestureTouch.hitSuccess;
                gestureTouch.lifeSpan = 0;
                if (gestureTouch.hitSuccess)
                {
                    SendMessage(hit.transform, "OnPress");
                }
            }
            else
            {
                gestureTouch.lifeSpan += Time.deltaTime;
                gestureTouch.deltaPosition = p.deltaPosition;
                // If the hit transform changed, the old one gets OnDragExit and the new one
                // OnDragEnter; if it stayed the same, it gets OnDragOver. An Ended touch also
                // passes through here before its release message.
                if (previousHit != gestureTouch.hit.transform)
                {
                    if (previousHit != null)
                    {
                        SendMessage(previousHit, "OnDragExit");
                    }
                    if (gestureTouch.hitSuccess)
                    {
                        SendMessage(gestureTouch.hit.transform, "OnDragEnter");
                    }
                }
                else if (gestureTouch.hitSuccess)
                {
                    SendMessage(gestureTouch.hit.transform, "OnDragOver");
                }
            }
            // A touch that started on an object gets OnRelease if it ends over the same transform,
            // and OnReleaseOutside otherwise. A touch that started over nothing sends no release
            // message.
            if (p.phase == TouchPhase.Ended || p.phase == TouchPhase.Canceled)
            {
                gestureTouch.fingerId = -1;
                if (gestureTouch.startHitSuccess)
                {
                    if (gestureTouch.hit.transform == gestureTouch.startHit.transform)
                    {
                        SendMessage(gestureTouch.startHit.transform, "OnRelease");
                    }
                    else
                    {
                        SendMessage(gestureTouch.startHit.transform, "OnReleaseOutside");
                    }
                }
            }
            gestureTouch.consumed = false;
            for (int j = 0; j < recognizers.Count; j++)
            {
                Prop_GestureRecognizer recognizer = recognizers[j];
                if (recognizer)
                {
                    recognizer.TouchEvent(gestureTouch);
                }
            }
        }
    }

    /// <summary>
    /// Slots 0–2 are mouse buttons 0–2 at the cursor. Slots 3–5 use the same buttons but sit at the
    /// mirrored point, and only count while Alt is held.
    /// </summary>
    void ProcessInput(int index)
    {
        if (index + 1 > TouchTrackCount)
        {
            return;
        }

        Prop_GestureTouch gestureTouch = GetGestureTouch(index);
        // Canceled serves as a "no input this frame" marker, and a slot left in this state skips
        // all processing below.
        gestureTouch.phase = TouchPhase.Canceled;

        // For example, slot 4 reads mouse button 1.
        int mouseIndex = index < 3 ? index : index - 3;
        if (Input.GetMouseButtonDown(mouseIndex))
        {
            if (index < 3 || secondTouch)
            {
                gestureTouch.phase = TouchPhase.Began;
                thisFrameTouchCount++;
            }
        }
        else if (Input.GetMouseButton(mouseIndex))
        {
            if (index < 3 || secondTouch)
            {
                gestureTouch.phase = TouchPhase.Moved;
                thisFrameTouchCount++;
                // Pressing Alt during a drag restarts this slot as Began, and that includes the
                // real-cursor slots 0–2.
                if (Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
                {
                    gestureTouch.phase = TouchPhase.Began;
                }
            }
        }
        // Releasing the button ends the slot, whatever the Alt state.
        if (Input.GetMouseButtonUp(mouseIndex))
        {
            gestureTouch.phase = TouchPhase.Ended;
        }
        // Releasing Alt ends the simulated finger while the button is still held, because
        // secondTouch is already false on the frame the key is released.
        if (index >= 3)
        {
            if (Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt))
            {
                if (!secondTouch)
                {
                    gestureTouch.phase = TouchPhase.Ended;
                }
            }
        }
        // Ended slots do not add to thisFrameTouchCount. On the frame the last button is released,
        // recognizers still receive the Ended touch before Update clears the map.
        if (gestureTouch.phase != TouchPhase.Canceled)
        {
            Transform previousHit = gestureTouch.hit.transform;

            if (!handleRayCasts || GUIUtility.hotControl != 0)
            {
                gestureTouch.hitSuccess = false;
                gestureTouch.hit = new RaycastHit();
            }
            else
            {
                for (int i = 0; i < raycastCameras.Count; i++)
                {
                    RaycastHit hit;
                    Ray r = raycastCameras[i].ScreenPointToRay(index < 3 ? Input.mousePosition : (Vector3)simulatedTouchPoint);
                    gestureTouch.hitSuccess = Physics.Raycast(r, out hit, Mathf.Infinity, layerMasks[i].value);
                    gestureTouch.hit = hit;
                    if (gestureTouch.hitSuccess)
                    {
                        break;
                    }
                }
            }
            gestureTouch.deltaTime = Time.deltaTime;
            if (gestureTouch.phase == TouchPhase.Began)
            {
                gestureTouch.fingerId = index;
                if (index < 3)
                {
                    gestureTouch.startPosition = Input.mousePosition;
                    gestureTouch.position = Input.mousePosition;
                }
                else
                {
                    gestureTouch.startPosition = simulatedTouchPoint;
                    gestureTouch.position = simulatedTouchPoint;
                }
                gestureTouch.startHitSuccess = gestureTouch.hitSuccess;
                gestureTouch.startHit = gestureTouch.hit;
                gestureTouch.lifeSpan = 0;
                gestureTouch.deltaPosition = Vector2.zero;
                if (gestureTouch.startHitSuccess)
                {
                    SendMessage(gestureTouch.startHit.transform, "OnPress");
                }
            }
            else if (gestureTouch.phase == TouchPhase.Ended)
            {
                gestureTouch.fingerId = -1;
                if (gestureTouch.startHitSuccess)
                {
                    if (gestureTouch.hit.transform == gestureTouch.startHit.transform)
                    {
                        SendMessage(gestureTouch.startHit.transform, "OnRelease");
                    }
                    else
                    {
                        SendMessage(gestureTouch.startHit.transform, "OnReleaseOutside");
                    }
                }
            }
            else if (gestureTouch.phase == TouchPhase.Moved)
            {
                if (index < 3)
                {
                    // The delta is taken before position is updated. For example, a previous
                    // position of (100,100) and a mouse at (110,95) give a delta of (10,-5).
                    gestureTouch.deltaPosition = (Vector2)Input.mousePosition - gestureTouch.position;
                }
                else
                {
                    gestureTouch.deltaPosition = simulatedTouchPoint - gestureTouch.position;
                }
                if (previousHit != gestureTouch.hit.transform)
                {
                    if (previousHit != null)
                    {
                        SendMessage(previousHit, "OnDragExit");
                    }
                    if (gestureTouch.hitSuccess)
                    {
                        SendMessage(gestureTouch.hit.transform, "OnDragEnter");
                    }
                }
                else if (gestureTouch.hitSuccess)
                {
                    SendMessage(gestureTouch.hit.transform, "OnDragOver");
                }
            }
            if (index < 3)
            {
                gestureTouch.position = Input.mousePosition;
            }
            else
            {
                gestureTouch.position = simulatedTouchPoint;
            }
            // This is added even on the Began frame, so mouse touches start with lifeSpan equal to
            // one frame time, whereas real touches start at 0.
            gestureTouch.lifeSpan += Time.deltaTime;
            gestureTouch.consumed = false;
            for (int i = 0; i < recognizers.Count; i++)
            {
                Prop_GestureRecognizer recognizer = recognizers[i];
                if (recognizer)
                {
                    recognizer.TouchEvent(gestureTouch);
                }
            }
        }
    }

    void HandleInput()
    {
        secondTouch = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);

        // Pressing Alt resets the pivot to the centre of the first camera's pixel rect. For
        // example, a rect of 0,0,800,600 gives (400,300). This requires at least one camera in
        // raycastCameras.
        if (Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
        {
            Rect pRect = raycastCameras[0].pixelRect;
            simulatedTouchPivot = new Vector2(pRect.xMin + pRect.width * 0.5f, pRect.yMin + pRect.height * 0.5f);
            lastMousePoint = Input.mousePosition;
        }
        // While Shift is held, the pivot moves with the mouse. Because the point is 2·pivot −
        // mouse, moving both by d moves the point by d as well, so the two fingers translate
        // together.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            simulatedTouchPivot += (Vector2)Input.mousePosition - lastMousePoint;
        }
        if (secondTouch)
        {
            // Reflects the mouse through the pivot. For example, a pivot of (400,300) and a mouse
            // at (500,350) give (300,250).
            simulatedTouchPoint =
                simulatedTouchPivot -
                (Vector2)Input.mousePosition +
                simulatedTouchPivot;
        }
        lastMousePoint = Input.mousePosition;

        // Slots are processed in the order 0,3,1,4,2,5, so each button's real and simulated
        // fingers are handled together.
        for (int i = 0; i < 3; i++)
        {
            ProcessInput(i);
            ProcessInput(i + 3);
        }
    }

    void HandleHardwareButtons()
    {
        // Escape raises the back event. Menu is checked only when Escape was not released in the
        // same frame.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (HardwareBackButtonEvent != null)
            {
                HardwareBackButtonEvent(this, System.EventArgs.Empty);
            }
        }
        else if (Input.GetKeyUp(KeyCode.Menu))
        {
            if (HardwareHomeButtonEvent != null)
            {
                HardwareHomeButtonEvent(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Records whether a recognizer should be added to the list (manage true) or removed from it.
    /// </summary>
    private class GestureNotice
    {
        public bool manage;
        public Prop_GestureRecognizer recognizer;

        public GestureNotice(bool m, Prop_GestureRecognizer r)
        {
            manage = m;
            recognizer = r;
        }
    }
}
