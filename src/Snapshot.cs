/*
 * Stores per-bone current and default positions, scale and an editing flag, keyed by string in
 * map, along with toggle and part names.
 */
using UnityEngine;
using System.Collections.Generic;

public class Snapshot{
	public class BoneData{
		public Vector3 curPos;
		public Vector3 defaultPos;
		public Vector3 curScale;
		public bool editing;
	}
	
	public string toggleName;
	public string partName;
	public Dictionary <string,BoneData> map= new Dictionary<string,BoneData>();
}
