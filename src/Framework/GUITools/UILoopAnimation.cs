/*
 * Drives a looping UI effect on this object each frame: spinning, scaling, moving, filling an
 * Image, rotating along a curve, or fading a Graphic's alpha. The static helpers compute a sine or
 * sawtooth value from amplitude, period, phase and a clock. Scale and translation apply only the
 * change between two clock times, so other edits to the transform stay. Fill, alpha and curve
 * rotation set the value outright. OnEnable saves the starting value and OnDisable puts it back,
 * and an optional pause runs after each finished period.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class UILoopAnimation : MonoBehaviour
    {
        public enum AnimationType
        {
            RotationVelocity,
            Scale,
            Translate,
            Fill,
            RotateWithCurve,
            Alpha
        }

        public enum LoopCurve
        {
            Sin,
            Linear
        }

        public enum TranslationDirection
        {
            Vertical,
            Horizontal
        }

        public AnimationType m_AnimationType;

        /// <summary>
        /// Amplitude, period and phase feed every curve helper. Phase is added to the clock, and
        /// period must be nonzero because each helper divides by it.
        /// </summary>
        public float m_CurveAmplitude;
        public float m_CurvePeriod;
        public float m_CurvePhase;

        private Vector3 m_InitialVector3Parameter;
        private Quaternion m_InitialQuaternionParameter;
        private float m_InitialFloatParameter;

        public LoopCurve m_LoopCurve;
        public TranslationDirection m_TranslationDirection;
        public float m_RotationSpeed;
        /// <summary>
        /// Seconds the animation pauses each time the clock crosses into a new period.
        /// </summary>
        public float m_PeriodDelay;

        /// <summary>
        /// Per-axis weight on the scale change, so a zero axis never scales.
        /// </summary>
        public Vector3 m_Vector3Multiplier = Vector3.one;

        private int m_PeriodCount;
        private float m_Clock;
        private float m_DelayClock;

        private Image m_TargetImage;
        private Graphic m_TargetGraphic;

        /// <summary>
        /// Returns values between -amplitude and amplitude. For example, with period 2, phase 0 and
        /// clock 0.5 it gives sin(pi/2) times amplitude, which is the full amplitude.
        /// </summary>
        private static float SinCurveAt(float amplitude, float period, float phase, float clock)
        {
            return Mathf.Sin(2 * Mathf.PI / period * (clock + phase)) * amplitude;
        }

        /// <summary>
        /// A sawtooth that climbs from 0 toward amplitude and falls back to 0 at each period. For
        /// example, with period 2 and clock 3 it gives (3 % 2) / 2 = 0.5 of the amplitude.
        /// </summary>
        private static float LinearCurveAt(float amplitude, float period, float phase, float clock)
        {
            return ((clock + phase) % period) / period * amplitude;
        }

        private static float GetParameterValue(LoopCurve curve, float amplitude, float period, float phase, float clock)
        {
            switch (curve)
            {
                case LoopCurve.Sin:
                    return SinCurveAt(amplitude, period, phase, clock);
                case LoopCurve.Linear:
                default:
                    return LinearCurveAt(amplitude, period, phase, clock);
            }
        }

        /// <summary>
        /// Gives the curve's change over one step, not its value. Adding these changes one after
        /// another follows the curve relative to wherever the transform started. On a linear curve
        /// the step that wraps past a period is a large negative jump back to the start.
        /// </summary>
        private static float GetParameterDiff(LoopCurve curve, float amplitude, float period, float phase, float clock, float dt)
        {
            return GetParameterValue(curve, amplitude, period, phase, clock + dt) - GetParameterValue(curve, amplitude, period, phase, clock);
        }

        private static void ScaleTransform(Transform transform, Vector3 vec3Multiplier, LoopCurve curve, float amplitude, float period, float phase, float clock, float dt)
        {
            transform.localScale += (vec3Multiplier * GetParameterDiff(curve, amplitude, period, phase, clock, dt));
        }

        private static void TranslateTransform(Transform transform, TranslationDirection direction, LoopCurve curve, float amplitude, float period, float phase, float clock, float dt)
        {
            Vector3 dir;

            switch (direction)
            {
                case TranslationDirection.Vertical:
                    dir = Vector3.up;
                    break;
                case TranslationDirection.Horizontal:
                default:
                    dir = Vector3.right;
                    break;
            }

            transform.Translate(dir * GetParameterDiff(curve, amplitude, period, phase, clock, dt));
        }

        /// <summary>
        /// Degrees per second around z, in the transform's own space.
        /// </summary>
        private static void RotateTransformVelocity(Transform transform, float rotationSpeed, float dt)
        {
            transform.Rotate(0, 0, (rotationSpeed * dt) % 360);
        }

        /// <summary>
        /// Sets the world rotation outright, so any rotation from before is replaced, not offset.
        /// </summary>
        private static void RotateTransformCurve(Transform transform, LoopCurve curve, float amplitude, float period, float phase, float clock)
        {
            transform.rotation = Quaternion.Euler(0, 0, GetParameterValue(curve, amplitude, period, phase, clock));
        }

        /// <summary>
        /// Amplitude is fixed at 1, so a linear curve fills from 0 to 1 and a sine curve gives
        /// values from -1 to 1.
        /// </summary>
        private static void FillImage(Image image, LoopCurve curve, float period, float phase, float clock)
        {
            image.fillAmount = GetParameterValue(curve, 1.0f, period, phase, clock);
        }

        private static void AlphaGraphic(Graphic graphic, LoopCurve curve, float period, float phase, float clock)
        {
            var color = graphic.color;
            color.a = GetParameterValue(curve, 1.0f, period, phase, clock);
            graphic.color = color;
        }

        /// <summary>
        /// m_AnimationType is read only here to fetch components, and only Fill and Alpha get one.
        /// Awake runs before OnEnable, which reads these components.
        /// </summary>
        private void Awake()
        {
            if(m_AnimationType == AnimationType.Fill)
            {
                m_TargetImage = GetComponent<Image>();
            }
            if(m_AnimationType == AnimationType.Alpha)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        private void OnEnable()
        {
            m_Clock = 0;
            m_PeriodCount = 0;

            // These captured values are what OnDisable writes back. They are read before the
            // first step below, so the phase offset is not kept in them.
            switch (m_AnimationType)
            {
                case AnimationType.RotationVelocity:
                    m_InitialQuaternionParameter = transform.rotation; break;
                case AnimationType.Scale:
                    m_InitialVector3Parameter = transform.localScale; break;
                case AnimationType.Translate:
                    // The world position is saved and put back, while stepping moves the object in
                    // its own space.
                    m_InitialVector3Parameter = transform.position; break;
                case AnimationType.Fill:
                    m_InitialFloatParameter = m_TargetImage.fillAmount; break;
                case AnimationType.RotateWithCurve:
                    m_InitialQuaternionParameter = transform.rotation; break;
                case AnimationType.Alpha:
                    m_InitialFloatParameter = m_TargetGraphic.color.a; break;
                default:
                    break;
            }

            // A first step of phase times period seconds runs with the clock at zero.
            UpdateAnimation(m_CurvePhase * m_CurvePeriod);
        }

        private void OnDisable()
        {
            switch (m_AnimationType)
            {
                case AnimationType.RotationVelocity:
                    transform.rotation = m_InitialQuaternionParameter; break;
                case AnimationType.Scale:
                    transform.localScale = m_InitialVector3Parameter; break;
                case AnimationType.Translate:
                    transform.position = m_InitialVector3Parameter; break;
                case AnimationType.Fill:
                    m_TargetImage.fillAmount = m_InitialFloatParameter; break;
                case AnimationType.RotateWithCurve:
                    transform.rotation = m_InitialQuaternionParameter; break;
                case AnimationType.Alpha:
                    var color = m_TargetGraphic.color;
                    color.a = m_InitialFloatParameter;
                    m_TargetGraphic.color = color;
                    break;
                default:
                    break;
            }

            // With the clocks reset, enabling again starts a fresh loop with no leftover pause.
            m_DelayClock = 0.0f;
            m_Clock = 0.0f;
            m_PeriodCount = 0;
        }

        private void Update()
        {
            // During a pause the delay clock counts down and m_Clock stands still, so the curve
            // resumes where it stopped. The frame in which the delay reaches zero is not animated.
            if (m_DelayClock <= 0.0f)
            {
                UpdateAnimation(Time.deltaTime);
            }
            else
            {
                m_DelayClock -= Time.deltaTime;
            }
        }

        /// <summary>
        /// The current clock is used first and then advanced, so the curve helpers that take dt
        /// look at the span from clock to clock plus dt.
        /// </summary>
        private void UpdateAnimation(float dt)
        {
            switch (m_AnimationType)
            {
                case AnimationType.RotationVelocity:
                    RotateTransformVelocity(transform, m_RotationSpeed, dt);
                    break;
                case AnimationType.Scale:
                    ScaleTransform(transform, m_Vector3Multiplier, m_LoopCurve, m_CurveAmplitude, m_CurvePeriod, m_CurvePhase, m_Clock, dt);
                    break;
                case AnimationType.Translate:
                    TranslateTransform(transform, m_TranslationDirection, m_LoopCurve, m_CurveAmplitude, m_CurvePeriod, m_CurvePhase, m_Clock, dt);
                    break;
                case AnimationType.Fill:
                    FillImage(m_TargetImage, m_LoopCurve, m_CurvePeriod, m_CurvePhase, m_Clock);
                    break;
                case AnimationType.RotateWithCurve:
                    RotateTransformCurve(transform, m_LoopCurve, m_CurveAmplitude, m_CurvePeriod, m_CurvePhase, m_Clock);
                    break;
                case AnimationType.Alpha:
                    AlphaGraphic(m_TargetGraphic, m_LoopCurve, m_CurvePeriod, m_CurvePhase, m_Clock);
                    break;
                default:
                    break;
            }

            m_Clock += dt;
            // Finds the number of whole periods passed. For example, with period 2, a step from
            // 1.9 to 2.05 moves the count from 0 to 1 and starts a pause. RotationVelocity uses
            // m_CurvePeriod for this too.
            var nextPeriodCount = Mathf.FloorToInt(m_Clock / m_CurvePeriod);
            if (m_PeriodCount != nextPeriodCount)
            {
                TriggerDelay();
            }
            m_PeriodCount = nextPeriodCount;
        }

        private void TriggerDelay()
        {
            m_DelayClock = m_PeriodDelay;
        }
    }
}
