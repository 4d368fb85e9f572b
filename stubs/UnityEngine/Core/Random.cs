// Stand-in for UnityEngine.Random (engine host).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// Here the value never reaches 1, because NextDouble excludes it. Unity's Random.value
        /// includes 1.0.
        /// </summary>
        public static float value { get { return (float)s_Random.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
