using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the object snaps onto the curve while editing. With no curve it stays
/// where it is.
/// </summary>
[ExecuteInEditMode]
public class FGCurveInstanceKey : MonoBehaviour {

	public FGCurveInstance curve;

	public float percentPosition;
	
	// Update is called once per frame
	void Update () {
		if(curve!=null){
			transform.position=curve.GetPoint(percentPosition);
		}
	}
}
