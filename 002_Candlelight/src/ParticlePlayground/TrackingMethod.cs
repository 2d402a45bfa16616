using UnityEngine;


namespace ParticlePlayground
{
	/// <summary>
	/// The tracking method used by Count-triggered manipulators.
	/// 
	/// ManipulatorId: Tracks usages per manipulator.
	/// ParticleId: Tracks count per particle.
	/// </summary>
	public enum TrackingMethod{ManipulatorId, ParticleId} 
}
