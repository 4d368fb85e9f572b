/*
 * Serializable role record: a name, a RoleJson, and two JPG texture strings.
 */
using UnityEngine;
[System.Serializable]
public class RoleData
{
    public string name;
    public RoleJson role;
    public string textureJPG;
    public string postTextureJPG;
}
