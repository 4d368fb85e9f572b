// Stand-in for UnityEngine.Animator (engine host): no clips are played; Play records the state.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string CurrentState { get; private set; }
        public int CurrentLayer { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CurrentState = stateName;
            CurrentLayer = layer;
        }
    }
}
