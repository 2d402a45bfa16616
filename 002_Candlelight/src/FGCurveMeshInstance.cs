/*
 * Holds a curve, a mesh generator and a precision for an object that must carry a MeshFilter;
 * setting precision also calls UpdateMesh.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class FGCurveMeshInstance : MonoBehaviour {
	
	public FGCurveInstance curve;
	
	public FGCurveMeshStroke meshGenerator;

	/// <summary>
	/// Serialized so the inspector value persists; writing this field directly skips the UpdateMesh
	/// call that the property makes.
	/// </summary>
	[SerializeField]
	private int _precision;
	public int precision
	{
		get{
			return _precision;
		}
		set{
			_precision=value;
			UpdateMesh();
		}
	}

	public void UpdateMesh(){
	}
	
}
