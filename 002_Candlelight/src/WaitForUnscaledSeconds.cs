using UnityEngine;

/// <summary>
/// Yielding this where you would put a YieldInstruction
/// in a coroutine will cause it to continue after
/// the given number of real seconds have passed, even if
/// Time.timescale is set to 0 to make your objects freeze in place.
/// </summary>
public class WaitForUnscaledSeconds : CustomYieldInstruction
{
	float secondsToWait;

	public WaitForUnscaledSeconds(float seconds)
	{
		// Negative durations become zero, so the wait ends on the first check.
		secondsToWait = Mathf.Max(seconds, 0.0f);
	}

	/// <summary>
	/// Polled once per frame. Real frame time is subtracted, so the wait continues while timeScale
	/// is 0.
	/// </summary>
	public override bool keepWaiting
	{
		get
		{
			secondsToWait -= Time.unscaledDeltaTime;
			return secondsToWait > 0;
		}
	}
}
