/*
 * One finger as Prop_GestureManager tracks it. The manager keeps one object per finger and writes
 * it again every frame, so recognizers may hold on to it. Positions are in screen pixels. hit is
 * this frame's raycast under the finger, startHit the one where the finger came down.
 */
using UnityEngine;

public class Prop_GestureTouch
{
    public int fingerId = -1;
    public TouchPhase phase;
    public Vector2 position;
    public Vector2 startPosition;
    public Vector2 deltaPosition;
    public float deltaTime;
    public float lifeSpan;
    public RaycastHit hit;
    public RaycastHit startHit;
    public bool hitSuccess;
    public bool startHitSuccess;
    public bool consumed;
}
