/*
 * Replaces the attached SkinnedMeshRenderer's mesh with a two-triangle quad in the XY plane,
 * creating one new bone GameObject per corner so that each vertex is driven entirely by its own
 * bone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BoneOperation : MonoBehaviour
{
	public Material mMat;

	public void BoneRebind()
	{
		Mesh m = new Mesh();

		Vector3[] vertices = new Vector3[4];
		vertices[0] = new Vector3(-1, -1, 0);
		vertices[1] = new Vector3(-1, 1, 0);
		vertices[2] = new Vector3(1, 1, 0);
		vertices[3] = new Vector3(1, -1, 0);
		
		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(0, 1);
		uv[1] = new Vector2(0, 0);
		uv[2] = new Vector2(1, 0);
		uv[3] = new Vector2(1, 1);
		
		int[] triangles = new int[] { 0, 1, 2, 0, 2, 3 };

		int bonesLength = vertices.Length;
		Transform[] bones = new Transform[bonesLength];
		Matrix4x4[] bindposes = new Matrix4x4[bonesLength];
		BoneWeight[] weights = new BoneWeight[bonesLength];

		for(int i =0 ;i < vertices.Length; ++i)
		{
			Transform tr = new GameObject("bone" + i).transform;
			tr.position = vertices[i];
			// The bind pose maps mesh space into the bone's local space; each new bone has no
			// parent, so its world position equals the vertex's mesh coordinates.
			bindposes[i] = tr.worldToLocalMatrix * transform.localToWorldMatrix;
			weights[i].boneIndex0 = i;
			weights[i].weight0 = 1;
			
			bones[i] = tr;
		}

		m.vertices = vertices;
		m.triangles = triangles;
		m.uv = uv;
		m.bindposes = bindposes;
		m.boneWeights = weights;

		SkinnedMeshRenderer smr = gameObject.GetComponent<SkinnedMeshRenderer>();
		smr.sharedMesh = m;
		smr.sharedMaterial = mMat;
		smr.bones = bones;
	}
}
