/*
 * Exposes a list of AnimationCurves as a serialized component field.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurveHolder : MonoBehaviour {
	public List<AnimationCurve> curves;
}
