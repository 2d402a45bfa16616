using UnityEngine;

namespace ParticlePlayground
{
	/// <summary>
	/// collision types for physics
	/// </summary>
	public enum COLLISIONTYPEC
	{
		/// <summary>
		/// Physics3D is 0 and is the default.
		/// </summary>
		Physics3D,
		Physics2D
	}

	/// <summary>
	/// detail settings for brush shaders
	/// </summary>
	public enum BRUSHDETAILC
	{
		/// <summary>
		/// Perfect is 0, so an unassigned detail reads as the highest level.
		/// </summary>
		Perfect,
		High,
		Medium,
		Low
	}	
}
