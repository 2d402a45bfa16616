namespace PlaygroundSplines
{
	/// <summary>
	/// Spline mode; points can be set from code or from other transforms.
	/// </summary>
	public enum SplineMode {Vector3, Transform}

	/// <summary>
	/// Control point mode for splines.
	/// </summary>
	public enum BezierControlPointMode {Aligned, Mirrored, Free}
}
