/*
 * Loads an OBJ model from disk at runtime and attaches it under the scene's Stage object with a
 * fixed scale and offset.
 */
using UnityEngine;
using Dummiesman;

public class RuntimeLoadObj : MonoBehaviour
{
    public void Starttemp()
    {

    }

    public static GameObject RutimeLoadObj(string filePath)
    {

        GameObject loadOBj = new OBJLoader().Load(filePath, false);
        // A GameObject named Stage must exist, or the parenting step below fails.
        GameObject stage = GameObject.Find("Stage");
        loadOBj.transform.SetParent(stage.transform);
        loadOBj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        loadOBj.transform.localPosition = new Vector3(0, 173, 0);
        return loadOBj;
    }
}
