using UnityEngine;


namespace ParticlePlayground
{
	/// <summary>
	/// Selects what a lerp manipulator blends: PositionColor does both, and Position or Color does
	/// just one. Members are stored by index, so changing their order remaps saved settings.
	/// </summary>
	public enum LERPTYPEC {PositionColor, Position, Color} // Lerp manipulator modes

	/// <summary>
	/// Transition type used for transitions in and out, or animations between properties. Note: "Manipulator.Transition" needs to be set for this to take effect.
	/// 
	/// Linear: Linear animation; no easing at all.
	/// EaseIn: Eases in the animation over time (0 -> 1).
	/// EaseOut: Eases out the animation over time (1 -> 0).
	/// </summary>
	public enum TRANSITIONTYPEC {Linear, EaseIn, EaseOut}

	/// <summary>
	/// Manipulator transition type/method when transitioning between states. Similar to TRANSITIONTYPEC (Linear, EaseIn, EaseOut) but for the whole propery as a unit.
	/// 
	/// None: No active transition for the property.
	/// Lerp: Lerp interpolation for properties.
	/// Linear: Linear interpolation for properties.
	/// </summary>
	public enum MANIPULATORPROPERTYTRANSITIONC {None, Lerp, Linear}

	/// <summary>
	/// The shapes a manipulator can have.
	/// 
	/// Sphere: Spherical forcefield.
	/// Box: Box-like forcefield.
	/// </summary>
	public enum MANIPULATORSHAPEC {Sphere, Box}

	/// <summary>
	/// Method description for Thread usage.
	/// </summary>
	public enum ThreadMethod {NoThreads, OnePerSystem, OneForAll, Automatic}

	/// <summary>
	/// Method description for Thread usage within Particle Calculations.
	/// </summary>
	public enum ThreadMethodComponent {InsideParticleCalculation, OnePerSystem, OneForAll}

	/// <summary>
	/// Method description for Local Thread usage.
	/// </summary>
	public enum ThreadMethodLocal {Inherit, NoThreads, OnePerSystem, OneForAll}
}
