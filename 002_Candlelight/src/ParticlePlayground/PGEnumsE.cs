using System;
using UnityEngine;


namespace ParticlePlayground
{
	/// <summary>
	/// The types of manipulators available.
	/// 
	/// None: Empty manipulator.
	/// Attractor: Changes the target or the velocity of particles inside its boundaries in relation to the source position.
	/// AttractorGravitational: Similar to the Attractor but changes the target or the velocity of particles independent of the source position.
	/// Repellent: Changes the target or the velocity of particles inside its boundaries, any relation to the source position is removed.
	/// Property: Changes properties of particles inside its boundaries based on its object reference.
	/// Combined: The manipulator executes all of its property manipulators and in order of placement.
	/// Vortex: The vortex manipulator change the velocity of particles based on rotation (or axis), vortex, force and directions (clockwise / counter-clockwise).
	/// </summary>
	public enum MANIPULATORTYPEC {None, Attractor, AttractorGravitational, Repellent, Property, Combined, Vortex}

	/// <summary>
	/// Which transition type to use (Linear, EaseIn, EaseOut) for property manipulators. Please note that this does not apply for all properties but only for those who needs individual calculation, like Size and colors.
	/// 
	/// Inherit: Use the transition defined by the transition.
	/// Linear: Linear animation; no easing.
	/// EaseIn: Eases in changes from 0 over time.
	/// EaseOut: Eases out changes to 1 over time.
	/// </summary>
	public enum INDIVIDUALTRANSITIONTYPEC {Inherit, Linear, EaseIn, EaseOut} 

	/// <summary>
	/// Values are likely stored by index in serialized systems, so append new property types at the
	/// end rather than inserting or reordering, or saved manipulators will change type. StateTarget
	/// points at the State source, which is deprecated in favor of transform and render masks.
	/// SplineTarget works together with SPLINETARGETMETHOD and Math works with the math manipulator
	/// enums.
	/// </summary>
	public enum MANIPULATORPROPERTYTYPEC {None, Color, Velocity, AdditiveVelocity, Size, Target, Death, Attractor, Gravitational, Repellent, LifetimeColor, Vortex, MeshTarget, SkinnedMeshTarget, Turbulence, StateTarget, SplineTarget, Math}
}
