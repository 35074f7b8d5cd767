using UnityEngine;

namespace DorreMex.Framework.Audio.New
{
    /// <summary>
    /// Serializable, so the inspector fills the public fields; the constructor runs before they are
    /// set, so ResetPitch there reads the default 0 and the ascending pitch is raised to
    /// m_BasePitch on the first play.
    /// </summary>
    [System.Serializable]
    public class ExtendedAudioClip
    {
        public AudioClip m_Clip;
        public bool m_UseDedicatedSource;
        public float m_Volume;

        public enum PitchMethod
        {
            Classic,
            Random,
            Ascending
        }

        public PitchMethod m_PitchMethod;
        public float m_BasePitch;
        public float m_MaxPitch;
        public float m_StepPitch;

        private float m_Pitch;
        private AudioSource m_Source;

        public ExtendedAudioClip()
        {
            ResetPitch();
        }

        public void ResetPitch()
        {
            m_Pitch = m_BasePitch;
        }

        public void PlaySound()
        {
            switch (m_PitchMethod)
            {
                case PitchMethod.Random:
                    m_Pitch = UnityEngine.Random.Range(m_BasePitch, m_MaxPitch);
                    break;
                case PitchMethod.Ascending:
                    // Grows with every play until ResetPitch; the first play gives m_BasePitch +
                    // m_StepPitch.
                    m_Pitch = Mathf.Max(m_Pitch, m_BasePitch) + m_StepPitch;
                    break;
                // Classic always forces pitch 1 and ignores m_BasePitch.
                case PitchMethod.Classic:
                default:
                    m_Pitch = 1f;
                    break;
            }

            SoundManager sm = SoundManager.Instance;
            if (m_UseDedicatedSource)
            {
                // Takes a pooled source once and keeps it for this clip's lifetime; it is never
                // returned to the pool.
                if (m_Source == null)
                    m_Source = sm.GetFreeFXSource();

                m_Source.pitch = this.m_Pitch;
                // PlayOneShotFX sets the source volume to the global FX volume, which m_Volume
                // then scales.
                sm.PlayOneShotFX(m_Clip, m_Source);
                m_Source.volume *= this.m_Volume;
            }
            else
            {
                // The shared FX source plays at its own pitch; the computed pitch and m_Volume are
                // not applied.
                sm.PlayOneShotFX(m_Clip);
            }
        }
    }
}
