/*
 * Component holding skinned mesh renderers and a rig transform, both null by default.
 */
using UnityEngine;

public class SkinFBX : MonoBehaviour
{
    public SkinnedMeshRenderer[] Meshes = null;
    public Transform Rig = null;
}
