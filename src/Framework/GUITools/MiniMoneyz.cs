/*
 * Animates one coin from an origin to a destination in the parent's local space, then hands itself
 * back to its spawner. Initialize records both end points and, for a burst, rolls a duration, a
 * scale and a kick. Update then advances a clock each frame, and Place positions the coin from the
 * normalised progress. Position eases along the straight line by m_TrailSpeedCurve, with an offset
 * shaped by m_InitialDisplacementCurve, and scale follows m_TrailScaleCurve. Initialize must run
 * before Update, since progress divides by the rolled duration.
 */
using UnityEngine;


namespace DorreMex.Framework.GUITools
{
    public class MiniMoneyz : MonoBehaviour
    {
        public AnimationCurve m_TrailSpeedCurve;
        public AnimationCurve m_TrailScaleCurve;
        public AnimationCurve m_InitialDisplacementCurve;
        public float m_Duration;
        public int m_MaxConeAngle;
        public float m_Velocity;
        public float m_MaxScaleNoise;
        public float m_MaxDurationNoise;

        public float m_BaseScale = 1;


        private float   m_RolledDuration;
        private float   m_Clock;
        private Vector3 m_InitialPosition;
        private Vector3 m_TargetPosition;
        private Vector2 m_Displacement    = Vector2.zero;
        private float   m_InitialScale    = 1f;
        private int m_MoneyValue;
        private MiniMoneyzSpawner m_Spawner;

        public int MoneyValue => m_MoneyValue;

        public void Initialize(
            MiniMoneyzSpawner spawner,
            Vector3 originPosition,
            Transform destinationTransform,
            int moneyValue,
            bool burst,
            float direction
        )
        {
            m_Spawner    = spawner;
            m_MoneyValue = moneyValue;

            m_Clock = 0;

            // Each world point is converted to local space by moving the transform there and
            // reading localPosition back; the coin stays at the destination until Place(0) moves
            // it.
            transform.position = originPosition;
            m_InitialPosition  = transform.localPosition;
            transform.position = destinationTransform.position;
            m_TargetPosition   = transform.localPosition;

            if ( burst )
            {
                // inv is 1 at direction 0 and 0 at direction ±1, so duration and scale noise
                // shrink toward the sides.
                float inv = 1 - Mathf.Abs( direction );
                m_RolledDuration  = m_Duration + Random.value * inv * m_MaxDurationNoise;
                // The sine of half the cone angle bounds the sideways component: an m_MaxConeAngle
                // of 60 gives x 0.5.
                float x           = Mathf.Sin( Mathf.Deg2Rad * m_MaxConeAngle / 2 );
                float newX = 0;
                // Direction -1 and 1 kick to opposite extremes, and any other value picks a random
                // sideways part in [-x, x].
                if ( direction == -1 ) newX = x;
                else if ( direction == 1 ) newX = -x;
                else newX = ( Random.value - 0.5f ) * 2 * x;
                // The other component gives the kick unit length before it is scaled by
                // m_Velocity, with a random sign; newX 0.5 gives about 0.866.
                float newY = Mathf.Sign( Random.value - 0.5f ) * Mathf.Sqrt( 1 - newX * newX );
                m_Displacement = new Vector2( newX, -newY )                               * m_Velocity;
                // Scale only shrinks from m_BaseScale, by up to m_MaxScaleNoise at direction 0.
                m_InitialScale = m_BaseScale - Random.value * inv * m_MaxScaleNoise;
            }

            Place( 0f );
            // As first sibling, the coin draws beneath the other children of its parent.
            transform.SetAsFirstSibling();
        }

        private void Update()
        {
            // The coin is placed before the clock advances, so the first frame shows progress 0
            // and the last placed progress is below 1.
            float progress = m_Clock / m_RolledDuration;
            Place( progress );

            m_Clock += Time.deltaTime;
            if ( m_Clock >= m_RolledDuration )
            {
                // Once the rolled duration is reached the coin goes to the spawner, whose base
                // implementation returns it to the pool.
                m_Spawner.MoneyzReachedDestination( this );
            }
        }

        private void Place( float progress )
        {
            float f = m_TrailSpeedCurve.Evaluate( progress );
            Vector3 normTarget = ( m_TargetPosition - m_InitialPosition ).normalized;
            // Rotating the travel direction 90° about Z gives the sideways axis in the screen
            // plane.
            Vector3 perpendicular = Quaternion.AngleAxis( 90f, Vector3.forward ) * normTarget;
            // Point A position. Without noise movement
            Vector3 positionWithoutNoise = Vector3.Lerp(
                m_InitialPosition,
                m_TargetPosition,
                f
            );

            // m_Displacement.x pushes sideways and .y along the travel direction, both scaled by
            // the displacement curve at raw progress rather than the eased f; a curve that ends at
            // 0 lands the coin exactly on target.
            Vector3 noise = perpendicular * m_Displacement.x * m_InitialDisplacementCurve.Evaluate( progress ) +
                            normTarget * m_Displacement.y * m_InitialDisplacementCurve.Evaluate( progress );

            Vector3 finalPosition = positionWithoutNoise + noise;
            finalPosition.z        = 0;

            transform.localPosition = finalPosition;
            // The scale curve is sampled at the eased value f, unlike the displacement curve.
            transform.localScale    = Vector3.one * m_InitialScale * m_TrailScaleCurve.Evaluate( f );
        }
    }
}
