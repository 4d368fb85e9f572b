/*
 * Shows one child by name: ShowItem hides every direct child and reactivates those whose name
 * equals the given object's name, so no match leaves all hidden.
 */
using UnityEngine;

public class ForthFloatControl : MonoBehaviour
{
    void Start()
    {
    }

    public void ShowItem(GameObject item)
    {
        for (int i = 0, count = transform.childCount; i < count; i++)
        {
            var child = transform.GetChild(i);
            child.gameObject.SetActive(false);
            if(child.name == item.name)
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
