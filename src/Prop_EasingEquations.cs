/*
 * Easing curves for the animations. Ease maps the linear progress t (0 to 1) of an animation onto
 * its eased progress, which is 0 at t = 0 and 1 at t = 1; the Back curves overshoot on the way.
 * The curves are the usual quadratic, back (overshoot 1.70158) and bounce ones.
 */
using UnityEngine;

public static class Prop_EasingEquations
{
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeInOutQuad,
        easeInBack,
        easeOutBack,
        easeOutBounce
    }

    private const float BackOvershoot = 1.70158f;

    public static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad:
                if (t < 0.5f)
                {
                    return 2f * t * t;
                }
                return 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInBack:
                return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
            case EaseType.easeOutBack:
                t -= 1f;
                return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f)
                {
                    return 7.5625f * t * t;
                }
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                return t;
        }
    }
}
