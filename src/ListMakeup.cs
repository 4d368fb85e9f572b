/*
 * Serializable makeup entry: MakeupID, Sex, shotcutImage and the MakeupAsset path string.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class ListMakeup
{
    public int MakeupID;//Id
    public int Sex;//性别
    public string shotcutImage;
    public string MakeupAsset;//路径
}
