using System;
using UnityEngine;

namespace ParticlePlayground
{
	/// <summary>
	/// The value method to use for when multiple random values are required.
	/// 
	/// Constant: One constant value is used.
	/// RandomBetweenTwoValues: Each axis can have one value interpolated between min/max values.
	/// </summary>
	public enum VALUEMETHOD {Constant, RandomBetweenTwoValues} // For Size, Velocity and Color

	/// <summary>
	/// Which color method to use when getting color values for particles. Any changes will require calling View.UpdateColors().
	/// 
	/// Lifetime: Setting one single color/gradient for the full lifetime of particles.
	/// ParticleArray: Array of colors to interpolate from for the full lifetime of particles.
	/// </summary>
	public enum COLORMETHOD {Lifetime, ParticleArray}

	/// <summary>
	/// The method to use for when the source overflow.
	/// 
	/// SourceTransform: Inherits from the transform the system is attached to.
	/// World: Simulated in world space.
	/// SourcePoint: Each point inherit local rotation and position from point of origin.
	/// </summary>
	public enum OVERFLOWMODEC {SourceTransform, World, SourcePoint} 

	/// <summary>
	/// The method to use when reading from rendered textures.
	/// 
	/// Bilinear: Uses bilinear samples and handles all values as Floats.
	/// Pixel32: Pixel32 instead of Color. Only one pixel sample.
	/// </summary>
	public enum PIXELMODEC {Bilinear, Pixel32}
}
