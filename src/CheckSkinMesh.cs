/*
 * Logs on start the first vertex of two meshes and the second mesh's first bind pose.
 */
using UnityEngine;

public class CheckSkinMesh : MonoBehaviour
{
	public Mesh[] mMeshes;
	
	void Start()
	{
		Vector3 v0 = mMeshes[0].vertices[0];
		
		Vector3 v1 = mMeshes[1].vertices[0];
		Matrix4x4 m0 = mMeshes[1].bindposes[0];
		
		Debug.Log(v0);
		Debug.Log(v1);
		Debug.Log(m0);
	}
	
	void Update()
	{

	}
}
