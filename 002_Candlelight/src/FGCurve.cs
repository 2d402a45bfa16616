// The curve of FGCurveInstance: a closed uniform B-spline of the given degree shaped by the controls' positions;
// percent 0 and 1 are the same point.
using UnityEngine;

public static class FGCurve
{
	public static Vector3 GetFGSplinePoint(Transform[] controls, int degree, float percent)
	{
		int n = controls.Length;
		if (n == 0)
			return Vector3.zero;
		degree = Mathf.Max(0, degree);
		// Shifted by half the basis width, so percent 0 lies over the first control.
		float u = Mathf.Repeat(percent, 1f) * n + (degree + 1) / 2f;
		int segment = Mathf.FloorToInt(u);
		Vector3 point = Vector3.zero;
		for (int k = segment - degree; k <= segment; k++)
			point = point + controls[(k % n + n) % n].position * Basis(degree, u - k);
		return point;
	}

	// nbPoints points from percent 0 to 1, so the last closes the loop on the first.
	public static Vector3[] GetFGSpline(Transform[] controls, int nbPoints, int degree)
	{
		Vector3[] points = new Vector3[Mathf.Max(0, nbPoints)];
		for (int i = 0; i < points.Length; i++)
			points[i] = GetFGSplinePoint(controls, degree, points.Length > 1 ? (float)i / (points.Length - 1) : 0f);
		return points;
	}

	// Uniform B-spline basis of degree p, non-zero on [0, p + 1).
	static float Basis(int p, float x)
	{
		if (p == 0)
			return x >= 0f && x < 1f ? 1f : 0f;
		return (x * Basis(p - 1, x) + (p + 1 - x) * Basis(p - 1, x - 1f)) / p;
	}
}
