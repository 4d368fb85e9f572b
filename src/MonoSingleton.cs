using UnityEngine;

/// <summary>
/// Instance is the scene's existing T, or a new GameObject named after T carrying one, made on first
/// use. Subclasses keep their own Awake.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is looked up again.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
                if (m_instance == null)
                {
                    m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return m_instance;
        }
    }
}
