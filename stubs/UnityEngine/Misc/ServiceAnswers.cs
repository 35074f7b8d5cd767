// Stand-in for the native side of the ad and billing services (not their makers' code): their
// answers reach the app on a later frame, never inside the call that asked. A hidden object runs
// them in its Update on the frame after they were posted.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class ServiceAnswers : MonoBehaviour
    {
        private static ServiceAnswers s_Runner;
        private static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();

        static ServiceAnswers() { EngineLoop.OnReset += () => s_Pending.Clear(); }

        /// <summary>Runs the answer during the next frame.</summary>
        internal static void Post(Action answer)
        {
            s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
            if (s_Runner == null) s_Runner = new GameObject("(stand-in) service answers").AddComponent<ServiceAnswers>();
        }

        private void Update()
        {
            var due = s_Pending.FindAll(p => p.Key < Time.frameCount);
            s_Pending.RemoveAll(p => p.Key < Time.frameCount);
            foreach (var p in due)
            {
                try { p.Value(); }
                catch (Exception e) { EngineLoop.Report(e, this); }
            }
        }
    }
}
