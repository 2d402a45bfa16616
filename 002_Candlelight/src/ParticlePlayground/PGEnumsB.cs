using UnityEngine;

namespace ParticlePlayground
{
	/// <summary>
	/// Source types that defines where particles are born.
	/// 
	/// State: The system was deprecated in favor of transform and render masks.
	/// Transform: Particles will always be born at the transform position and inherit its rotation/transformation.
	/// WorldObject: Current source type; particles are born from a mask with points from a sprite or mesh.
	/// Script: Particle births/deaths are driven by manipulators.
	/// Paint: Particle births are actuated when the playground system is painted on.
	/// </summary>
	public enum SOURCEC {State, Transform, WorldObject, SkinnedWorldObject, Script, Paint, Projection, Spline}

	/// <summary>
	/// The targetting method used when using SplineTarget.
	/// 
	/// SplineTime: the time for spline execution during the active duration of the manipulator.
	/// ParticleTime: the time for spline execution during the individual particle's lifetime.
	/// </summary>
	public enum SPLINETARGETMETHOD {SplineTime, ParticleTime}

	/// <summary>
	/// The turbulence method used in Turbulence manipulators.
	/// 
	/// None: No method, no turbulence.
	/// Simplex: Unreal based simplex noise.
	/// Perlin: Simple Perlin noise.
	/// </summary>
	public enum TURBULENCETYPE {None, Simplex, Perlin} 
}
