using System;
using UnityEngine;


namespace ParticlePlayground
{
	// MATH MANIP TYPES AND CLAMPS
	
	/// <summary>
	/// The type of math to use for math manipulators.
	/// 
	/// Sin: Sinus calculation.
	/// Cos: Cosinus calculation.
	/// Lerp: Linear interpolation calculation.
	/// Add: Addition calculation.
	/// Subtract: Subtraction calculation.
	/// </summary>
	public enum MATHMANIPULATORTYPE {Sin, Cos, Lerp, Add, Subtract }

	/// <summary>
	/// The clamping method when using Math manipulators.
	/// 
	/// None: No clamping.
	/// ClampInValue: Clamps the values except the timer.
	/// ClampOutValue: Clamps all values.
	/// </summary>
	public enum MATHMANIPULATORCLAMP {None, ClampInValue, ClampOutValue}

	/// <summary>
	/// The property to act on with the output from Math Manipulators.
	/// 
	/// Size: Size of the particle.
	/// Rotation: Rotation of the particle.
	/// Velocity: Velocity of the particle.
	/// Position: Position of the particle.
	/// </summary>
	public enum MATHMANIPULATORPROPERTY { Size, Rotation, Velocity, Position}
}
