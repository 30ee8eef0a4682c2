/*
 * Extension methods that start an animation on a transform or a renderer. Each adds a Prop_Animator
 * and its Prop_AnimationControl to the target's GameObject, takes the current value as the start,
 * starts the control at once, and returns the animator. The forms without an ease use
 * Prop_Animator.DefaultEaseType.
 */
using Prop_Animation;
using UnityEngine;

public static class Prop_AnimationExtensions
{
    public static Prop_Animator MoveToLocal(this Transform transform, Vector3 target, float duration)
    {
        return MoveToLocal(transform, target, duration, Prop_Animator.DefaultEaseType);
    }

    public static Prop_Animator MoveToLocal(this Transform transform, Vector3 target, float duration, Prop_EasingEquations.EaseType easeType)
    {
        // The start value is read from the transform at call time. A second call on the same
        // object adds another animator and control rather than replacing the first. Each animator
        // then writes the property on its own control's updates.
        return Animate(transform.gameObject, Prop_Animator.AnimatedProperty.LocalPosition, transform.localPosition, target, duration, easeType);
    }

    public static Prop_Animator ScaleToLocal(this Transform transform, Vector3 target, float duration)
    {
        return ScaleToLocal(transform, target, duration, Prop_Animator.DefaultEaseType);
    }

    public static Prop_Animator ScaleToLocal(this Transform transform, Vector3 target, float duration, Prop_EasingEquations.EaseType easeType)
    {
        return Animate(transform.gameObject, Prop_Animator.AnimatedProperty.LocalScale, transform.localScale, target, duration, easeType);
    }

    public static Prop_Animator RotateToLocal(this Transform transform, Vector3 target, float duration)
    {
        // The angles are interpolated component by component from localEulerAngles, which reads
        // back in the 0 to 360 range. Going from 350 to 10 therefore runs 350 + (10 - 350) * v, a
        // 340-degree turn backwards rather than 20 forwards.
        return Animate(transform.gameObject, Prop_Animator.AnimatedProperty.LocalEulerAngles, transform.localEulerAngles, target, duration, Prop_Animator.DefaultEaseType);
    }

    public static Prop_Animator MaterialColorTo(this Renderer renderer, Color target, float duration, Prop_EasingEquations.EaseType easeType)
    {
        Prop_Animator animator = Create(renderer.gameObject, Prop_Animator.AnimatedProperty.MaterialColor, duration, easeType);
        // Reading renderer.material gives this renderer its own material instance, so the colour
        // change reaches this renderer only.
        animator.material = renderer.material;
        animator.startColor = animator.material.color;
        animator.endColor = target;
        animator.AnimationControl.Play();
        return animator;
    }

    private static Prop_Animator Animate(GameObject target, Prop_Animator.AnimatedProperty property, Vector3 start, Vector3 end, float duration, Prop_EasingEquations.EaseType easeType)
    {
        Prop_Animator animator = Create(target, property, duration, easeType);
        animator.startValue = start;
        animator.endValue = end;
        // Play resets the control's time to zero, and the first value is written on the control's
        // next Update. With a duration of 0, that first Update jumps straight to the end value and
        // completes.
        animator.AnimationControl.Play();
        return animator;
    }

    private static Prop_Animator Create(GameObject target, Prop_Animator.AnimatedProperty property, float duration, Prop_EasingEquations.EaseType easeType)
    {
        // Both components go on the target object because the control reaches the animator only
        // through SendMessage on its own GameObject. The control must be assigned before its first
        // Update, or the animator ignores every message. With the default deleteOnComplete, both
        // components are destroyed when the animation ends, so the returned animator is only
        // usable until then.
        Prop_Animator animator = target.AddComponent<Prop_Animator>();
        Prop_AnimationControl control = target.AddComponent<Prop_AnimationControl>();
        control.duration = duration;
        control.easeType = easeType;
        animator.property = property;
        animator.AnimationControl = control;
        return animator;
    }
}
