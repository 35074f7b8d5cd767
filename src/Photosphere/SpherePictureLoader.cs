/*
 * Queues texture loads from local files and advances them only when ManualUpdate is called.
 * LoadImage and LoadImages each build a request over WWW, start it at once and add it to the
 * in-progress list. Each ManualUpdate pass reports every request's progress. A request that is
 * done pushes its result through its callback and is marked, and all marked requests are removed
 * after the pass. The single request builds its texture in PushResult, while the batched one
 * builds each texture as soon as that file finishes and hands over the whole array at the end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Photosphere
{
    public class SpherePictureLoader : Singleton<SpherePictureLoader>
    {
        // Variables
        private interface ImageRequest
        {
            /// <summary>
            /// ManualUpdate calls these in a fixed order: StartRequest once when the request is
            /// added, then UpdateProgress and IsDone on every pass, and PushResult once when IsDone
            /// is true.
            /// </summary>
            void StartRequest();
            void UpdateProgress();
            bool IsDone();
            void PushResult();
        }

        // Contains all the requests used to load or create textures for panoramas
        private List<ImageRequest> m_RequestsInProgress;

        // Stores the requests that need to be removed at the end of the frame
        private HashSet<ImageRequest> m_RequestsToRemove;

        /// <summary>
        /// Both collections start empty, and nothing loads until a request is added and
        /// ManualUpdate runs.
        /// </summary>
        public SpherePictureLoader()
        {
            m_RequestsInProgress = new List<ImageRequest>();
            m_RequestsToRemove = new HashSet<ImageRequest>();
        }

        // Loads an image at specific path and attach an optional callback to run on loading complete
        public void LoadImage(string path, Action<float> progressFunction, Action<Texture2D> resultCallback, bool makeNoLongerReadable)
        {
            // The request is added to the list before it starts, so the next ManualUpdate pass
            // picks it up.
            SingleImageRequest request = new SingleImageRequest(path, progressFunction, resultCallback, makeNoLongerReadable);
            m_RequestsInProgress.Add(request);
            request.StartRequest();
        }

        // Loads multiple textures at once
        public void LoadImages(string[] paths, Action<float> progressFunction, Action<Texture2D[]> resultCallback, bool makeNoLongerReadable)
        {
            BatchedImageRequest request = new BatchedImageRequest(paths, progressFunction, resultCallback, makeNoLongerReadable);
            m_RequestsInProgress.Add(request);
            request.StartRequest();
        }

        // This function manages all the loading requests
        public void ManualUpdate()
        {
            // The loop reads Count on every step, so a request added by a result callback during
            // the pass is also visited in that pass.
            for (int i = 0; i < m_RequestsInProgress.Count; i++)
            {
                ImageRequest request = m_RequestsInProgress[i];

                request.UpdateProgress();

                if (request.IsDone())
                {
                    request.PushResult();
                    m_RequestsToRemove.Add(request);
                }
            }

            // Removal is deferred until after the loop, because removing items inside the indexed
            // loop would shift them and skip the next request.
            foreach (ImageRequest helper in m_RequestsToRemove)
            {
                m_RequestsInProgress.Remove(helper);
            }
            m_RequestsToRemove.Clear();
        }

        #region IMAGE_REQUEST_HELPERS

        private class SingleImageRequest : ImageRequest
        {
            private string m_Path;
            private Action<float> m_ProgressFunction;
            private Action<Texture2D> m_ResultCallback;
            private WWW m_Request;
            private bool m_MakeNoLongerReadable;

            public SingleImageRequest(string path, Action<float> progressFunction, Action<Texture2D> resultCallback, bool makeNoLongerReadable)
            {
                m_Path = path;
                m_ProgressFunction = progressFunction;
                m_ResultCallback = resultCallback;
                m_MakeNoLongerReadable = makeNoLongerReadable;
            }

            public void StartRequest()
            {
                m_Request = new WWW("file:///" + m_Path);
            }
            public void UpdateProgress()
            {
                if(m_ProgressFunction != null)
                { 
                    // Scaling by 0.99 keeps the reported value below 1 until isDone is true. For
                    // example, a raw progress of 0.5 reports 0.495, and a finished request reports
                    // 0.99 plus 0.01.
                    m_ProgressFunction(m_Request.progress * 0.99f + (m_Request.isDone ? 0.01f : 0));
                }
            }
            public bool IsDone()
            {
                return m_Request.isDone;
            }
            public void PushResult()
            {
                // The texture starts at 2 by 2 and is replaced by the decoded image. Apply with
                // m_MakeNoLongerReadable can then drop the CPU copy.
                Texture2D texture2D = new Texture2D(2, 2, TextureFormat.RGB24, false);
                m_Request.LoadImageIntoTexture(texture2D);
                m_Request.Dispose();
                texture2D.Apply(false, m_MakeNoLongerReadable);
                if(m_ResultCallback != null)
                {
                    m_ResultCallback(texture2D);
                }
            }
        }

        private class BatchedImageRequest : ImageRequest
        {
            private int m_ImageCount;
            private string[] m_Paths;
            private Action<float> m_ProgressFunction;
            private Action<Texture2D[]> m_ResultCallback;
            private bool m_MakeNoLongerReadable;

            private Texture2D[] m_Result;
            private WWW[] m_Requests;
            private float m_LastKnownProgress;

            public BatchedImageRequest(string[] paths, Action<float> progressFunction, Action<Texture2D[]> resultCallback, bool makeNoLongerReadable)
            {
                m_ImageCount = paths.Length;
                m_Paths = paths;
                m_ProgressFunction = progressFunction;
                m_ResultCallback = resultCallback;
                m_MakeNoLongerReadable = makeNoLongerReadable;
            }

            public void StartRequest()
            {
                // Result and request slots share the index of their path, so m_Result[i] is always
                // the image from m_Paths[i].
                m_Result = new Texture2D[m_ImageCount];
                m_Requests = new WWW[m_ImageCount];
                for (int i = 0; i < m_ImageCount; i++)
                {
                    m_Requests[i] = new WWW("file:///" + m_Paths[i]);
                }
            }
            public void UpdateProgress()
            {
                float totalRequestProgress = 0;
                for (int i = 0; i < m_ImageCount; i++)
                {
                    WWW request = m_Requests[i];
                    // A null slot is a request that already finished and was disposed, so it
                    // counts as full progress.
                    if(request == null)
                    {
                        totalRequestProgress++;
                        continue;
                    }
                    float requestProgress = request.progress * 0.99f + (request.isDone ? 0.01f : 0);
                    totalRequestProgress += requestProgress;
                    // Each texture is built as soon as its own request finishes. The slot is then
                    // nulled so that the texture is not built a second time.
                    if(requestProgress == 1)
                    {
                        Texture2D texture2D = new Texture2D(2, 2, TextureFormat.RGB24, false);
                        request.LoadImageIntoTexture(texture2D);
                        texture2D.Apply(false, m_MakeNoLongerReadable);
                        m_Result[i] = texture2D;
                        request.Dispose();
                        m_Requests[i] = null;
                    }
                }
                // An empty paths array has nothing to load and is done at once.
                totalRequestProgress = m_ImageCount == 0 ? 1 : totalRequestProgress / m_ImageCount;
                // IsDone reads this stored value, which is why UpdateProgress must run before it
                // in each pass. Two of four finished with two at 0.5 gives (1+1+0.495+0.495)/4,
                // about 0.75.
                m_LastKnownProgress = totalRequestProgress;
                if (m_ProgressFunction != null)
                {
                    m_ProgressFunction(totalRequestProgress);
                }
            }
            public bool IsDone()
            {
                return (m_LastKnownProgress == 1);
            }
            public void PushResult()
            {
                if(m_ResultCallback != null)
                {
                    // The array is handed over complete, in the same order as the paths given to
                    // LoadImages.
                    m_ResultCallback(m_Result);
                }
            }
        }

        #endregion
    }
}
