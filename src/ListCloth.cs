/*
 * Serializable cloth entry: ClothID, Sex, shotcutImage and the ClothAsset path string.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class ListCloth
{
    public int ClothID;//Id
    public int Sex;//性别
    public string shotcutImage;
    public string ClothAsset;//路径
}
