// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (engine host): done when the request's task has finished.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        bool m_Reported;

        public UnityWebRequest webRequest { get; private set; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        /// <summary>The engine polls this on the main thread each frame, so completed is raised there.</summary>
        public override bool isDone
        {
            get
            {
                bool done = webRequest.isDone;
                if (done && !m_Reported)
                {
                    m_Reported = true;
                    InvokeCompleted();
                }
                return done;
            }
        }

        public override float progress { get { return webRequest.isDone ? 1f : 0f; } }
    }
}
