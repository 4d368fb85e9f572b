using UnityEngine;

/// <summary>
/// The scene being edited; Stage holds the model and turns with the view.
/// </summary>
public class ActiveScene : MonoBehaviour
{
    public static ActiveScene Instance;
    public GameObject Stage;

    private void Awake()
    {
        Instance = this;
    }
}
