// Stand-in for UnityEngine.MonoBehaviour (engine host): coroutines and Invoke on the simulated frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            EngineLoop.StartCoroutine(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Finished = true; }

        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, routine); }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time)
        {
            // This runs as a coroutine, so StopAllCoroutines cancels it here, while Unity's
            // StopAllCoroutines leaves Invoke calls running.
            StartCoroutine(InvokeLater(methodName, time));
        }

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            EngineLoop.SendMessage(this, methodName);
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
