// Positions on a loop of length 1, where 0 and 1 are the same point.
using UnityEngine;

public class FGLoop
{
	public float GetNormalizedPosition(float position)
	{
		return Mathf.Repeat(position, 1f);
	}

	// Length of the shorter way round between a and b.
	public float GetDistance(float a, float b)
	{
		float d = Mathf.Repeat(b - a, 1f);
		return Mathf.Min(d, 1f - d);
	}

	// +1 when the shorter way from 'from' to 'to' goes forward, -1 when it goes back, 0 when they meet.
	public float GetDeltaDirection(float from, float to)
	{
		float d = Mathf.Repeat(to - from, 1f);
		if (d == 0f)
			return 0f;
		return d <= 0.5f ? 1f : -1f;
	}

	// True when a is at least as close to position as b is.
	public bool IsShortestPosition(float position, float a, float b)
	{
		return GetDistance(position, a) <= GetDistance(position, b);
	}
}
