using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.Audio
{
    /**
     * DedicatedSoundEntity component.
     * 
     * This type of sound entity is a mix between a Spatial and a generic Sound.
     * Unlike the generic Sound entity, it not shared between all sounds_, nor indifferent to their location.
     * Instead, it has a dedicated in 3D space AudioSource, usually attached to the same gameObject as the Entity itself.
     * There is only one AudioClip that can be played at a time from the component.
     **/
    public class DedicatedSoundEntity : MonoBehaviour
    {
        /// <summary>
        /// Cached in Start so OnDestroy can unregister without touching the singleton again.
        /// </summary>
        SoundManager m_SoundManager;
        AudioSource m_Source;

        public enum PitchMethod
        {
            Classic,
            Random,
            Ascending
        }

        public PitchMethod m_PitchMethod = PitchMethod.Classic;
        public float m_MinPitch;
        public float m_MaxPitch;
        public float m_StepPitch;

        /// <summary>
        /// Registration happens in Start, so PlaySound or ResetPitch before Start finds m_Source
        /// null.
        /// </summary>
        public void Start()
        {
            m_SoundManager = SoundManager.Instance;
            m_Source = m_SoundManager.RegisterDedicatedEntity(this);
        }

        public void OnDestroy()
        {
            // Null when Start never ran, so there is no registration to undo.
            if (m_SoundManager != null)
                m_SoundManager.UnregisterDedicatedEntity(this);
        }

        public void ResetPitch()
        {
            // Random has no case here; the last random pitch stays until the next play.
            switch (m_PitchMethod)
            {
                case PitchMethod.Classic:
                    m_Source.pitch = 1.0f;
                    break;
                case PitchMethod.Ascending:
                    m_Source.pitch = m_MinPitch;
                    break;
            }
        }

        public void PlaySound(AudioClip c, bool pitchVariation = true)
        {
            if (pitchVariation)
            {
                switch (m_PitchMethod)
                {
                    case PitchMethod.Random:
                        // Float Range includes both ends; needs m_MinPitch <= m_MaxPitch.
                        m_Source.pitch = UnityEngine.Random.Range(m_MinPitch, m_MaxPitch);
                        break;
                    case PitchMethod.Ascending:
                        // Pitch grows with every play and has no upper bound; call ResetPitch to
                        // return to m_MinPitch.
                        m_Source.pitch += m_StepPitch;
                        break;
                }
            }
            else
            {
                m_Source.pitch = 1.0f;
            }

            m_SoundManager.PlayDedicatedSound(this, c, 1f, true);
        }

        //Called by each AnimationEvent.
        public void PlaySoundEvent(AnimationEvent e)
        {
            // The clip comes from the event's object reference and the volume from its float
            // parameter; pitch is left unchanged.
            m_SoundManager.PlayDedicatedSound(this, (AudioClip)e.objectReferenceParameter, e.floatParameter, true);
        }
    }
}
