using UnityEngine;

/// <summary>
/// A role's mesh data: one uv per vertex.
/// </summary>
[System.Serializable]
public class RoleJson
{
    public Vector3[] vertices;
    public Vector2[] uv;
}
