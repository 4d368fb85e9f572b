/*
 * A deform bone whose calculation only updates position; PrintDebug logs its name, position and
 * mDefaultPositionToHead.
 */
using UnityEngine;

public class DeformCommonBone : DeformBaseBone
{
	public override void Calculate()
	{
		CalculatePosition();
	}

	public void PrintDebug()
	{
		Debug.Log(string.Format("DeformCommonBone : {0}  {1}  {2}", this.gameObject.name, this.transform.position,
		        mDefaultPositionToHead));
	}
	
}
