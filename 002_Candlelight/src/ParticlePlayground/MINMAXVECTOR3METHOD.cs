namespace ParticlePlayground
{
	/// <summary>
	/// Which method to use when generating random vectors between min and max.
	/// 
	/// Rectangular: Each axis are interpolated individually. Gives a cubism-like effect when using velocity.
	/// RectangularLinear: Same as Rectangular but with linearly distributed vectors.
	/// 
	/// Spherical: All axis are interpolated together. More spherical randomization of directions between min and max.
	/// SphericalLinear: Same as Spherical with linearly distributed vectors.
	/// </summary>
	public enum MINMAXVECTOR3METHOD {Rectangular, RectangularLinear, Spherical, SphericalLinear}
}
