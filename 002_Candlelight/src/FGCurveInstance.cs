/*
 * Samples a spline through the control transforms with degree degre, as one point or as a list of
 * sampled points.
 */
using UnityEngine;

public class FGCurveInstance : MonoBehaviour {
	
	public Transform[] controls;
	
	public int degre;

	public Vector3 GetPoint(float percent){
		// Mathf.Repeat wraps percent into [0,1): 1.25 gives 0.25, -0.25 gives 0.75, and 1 gives 0,
		// the start of the curve.
		return FGCurve.GetFGSplinePoint(controls,degre,Mathf.Repeat(percent,1));
	}

	public Vector3[] GetPoints(int nbPoints){
		return FGCurve.GetFGSpline(controls,nbPoints,degre);
	}
}
