using UnityEngine;


namespace ParticlePlayground
{
	/// <summary>
	/// Describes the method for manipulator type "Property" to use when finding its origin for calculation purposes. For other manipulator types the origin is calculated using (manipulator + positionOffset).
	/// 
	/// SourcePosition: Position of the source of the system, its parent and position.
	/// ParticleDeltaPosition: Position of wanted source origin.
	/// </summary>
	public enum VELOCITYBENDINGTYPEC {SourcePosition, ParticleDeltaPosition} // Used for additive acceleration bending

	/// <summary>
	/// Nearest neighbor origin method.
	/// 
	/// SourcePoint: The nearest neighbor sorting will use positions from enabled points.
	/// Vector3: The nearest neighbor sorting will use the set Vector3 as origin for ordering.
	/// Transform: The nearest neighbor sorting will use the transform as origin for ordering.
	/// </summary>
	public enum NEARESTNEIGHBORORIGINMETHOD {SourcePoint, Vector3, Transform}

	/// <summary>
	/// What to do when the manipulator has completed its job.
	/// 
	/// Inactivate: Set the manipulator to inactive so it can be added either again to live or pooled.
	/// Destroy: This will destroy the manipulator completely. Recommended method in after-phase but not as an pooled live manipulator.
	/// </summary>
	public enum ONDONE {Inactivate, Destroy }
}
