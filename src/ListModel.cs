/*
 * Serializable model entry: id, shotcutImage, texture, model and body paths, Sex, and an int
 * Editable.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class ListModel
{
    public int ModelID;//Id
    public string shotcutImage;
    public string TexturePath;
    public string ModelPath;
    public int Editable;//能否修改
    public int Sex;//性别
    public string BodyPath;//模型路径
}
