/*
 * Animates one property of its GameObject (local position, local scale, local Euler angles, or the
 * colour of its renderer's material) from a start value to an end value. Its AnimationControl, on
 * the same GameObject, keeps the time: on each AnimationUpdate message from that control the
 * animator sets start + (end - start) * currentValue, and it ignores the messages of the other
 * controls on the object, so several animations can run on one object at once. On completion it
 * removes itself and its control when deleteOnComplete is set. The extension methods
 * (MoveToLocal, ScaleToLocal, RotateToLocal, MaterialColorTo) create and start animators; those
 * given no ease use DefaultEaseType.
 */
using UnityEngine;

namespace Prop_Animation
{
    [AddComponentMenu("Propulsion/Animation/Animator")]
    public class Prop_Animator : MonoBehaviour
    {
        public enum AnimatedProperty
        {
            LocalPosition,
            LocalScale,
            LocalEulerAngles,
            MaterialColor
        }

        public static Prop_EasingEquations.EaseType DefaultEaseType = Prop_EasingEquations.EaseType.linear;

        public bool deleteOnComplete = true;
        public AnimatedProperty property;
        public Vector3 startValue;
        public Vector3 endValue;
        public Color startColor;
        public Color endColor;
        public Material material;

        protected Prop_AnimationControl _animationControl;

        public Prop_AnimationControl AnimationControl
        {
            get { return _animationControl; }
            set { _animationControl = value; }
        }

        void AnimationUpdate(Prop_AnimationControl animControl)
        {
            if (animControl != _animationControl)
            {
                return;
            }
            float v = animControl.currentValue;
            switch (property)
            {
                case AnimatedProperty.LocalPosition:
                    transform.localPosition = startValue + (endValue - startValue) * v;
                    break;
                case AnimatedProperty.LocalScale:
                    transform.localScale = startValue + (endValue - startValue) * v;
                    break;
                case AnimatedProperty.LocalEulerAngles:
                    transform.localEulerAngles = startValue + (endValue - startValue) * v;
                    break;
                case AnimatedProperty.MaterialColor:
                    material.color = new Color(
                        startColor.r + (endColor.r - startColor.r) * v,
                        startColor.g + (endColor.g - startColor.g) * v,
                        startColor.b + (endColor.b - startColor.b) * v,
                        startColor.a + (endColor.a - startColor.a) * v);
                    break;
            }
        }

        void AnimationComplete(Prop_AnimationControl animControl)
        {
            if (animControl != _animationControl || !deleteOnComplete)
            {
                return;
            }
            Destroy(animControl);
            Destroy(this);
        }
    }
}
