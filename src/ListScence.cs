/*
 * Serializable scene entry: ScenceID, shotcutImage and the ScenceAsset path string.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class ListScence
{
    public int ScenceID;//Id
    public string shotcutImage;
    public string ScenceAsset;//路径
}
