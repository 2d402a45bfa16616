namespace ParticlePlayground
{
	/// <summary>
	/// Sorting methods for randomization of particle birth in a system with a randomized Source mode.
	/// 
	/// Scrambled: Randomized particle birth.
	/// ScrambledLinear: Randomized particle birth but linear array distribution.
	/// Burst: Birth in a burst / pulse. Probably most suitable for burst emission.
	/// Linear: Births linearly from points to points.
	/// Reversed: Births backwards from points to points.
	/// NearestNeighbor: Births in specified order but nearest relative to old birth.
	/// NearestNeighborReversed: Same as NearestNeighbor but in reversed order.
	/// Custom: You can sort the source yourself and it will use lists/arrays.
	/// </summary>
	public enum SORTINGC {Scrambled, ScrambledLinear, Burst, Linear, Reversed, NearestNeighbor, NearestNeighborReversed, Custom}

	/// <summary>
	/// Sorting methods for randomization of targets from a target mask.
	/// 
	/// Scrambled: Randomized targets for each new particle.
	/// Linear: In order if masks are same length.
	/// Reversed: Backwards order if masks are same length.
	/// </summary>
	public enum TARGETSORTINGC {Scrambled, Linear, Reversed} // For individual targets

	/// <summary>
	/// Sorting method for masks. Works the same way as SORTINGC.
	/// 
	/// Linear: In order, through all elements of transform, worldobject, skinnedworldobject, projections,paint,state and script.
	/// Reversed: Backwards / reversed order.
	/// Scrambled: Randomized order for all elements included.
	/// </summary>
	public enum MASKSORTINGC {Linear, Reversed, Scrambled}
}
