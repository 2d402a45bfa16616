/*
 * Vector helpers: the midpoint of two points, and a per-frame step that moves a transform linearly
 * over a fixed time.
 */
using UnityEngine;
public static class PhysicsUtils {
	/// <summary>
	/// Gets the middle positon.
	/// </summary>
	/// <returns>The middle positon.</returns>
	/// <param name="v1">V1.</param>
	/// <param name="v2">V2.</param>
	public static Vector3 GetMiddlePositon(Vector3 v1, Vector3 v2){		
		float X = (v1.x+v2.x)/2;
		float Y = (v1.y+v2.y)/2;
		float Z = (v1.z+v2.z)/2;	
		return new Vector3 (X, Y, Z);
	}

	/// <summary>
	/// Returns the new elapsed time for the caller to pass back next frame, or -1 once done. For
	/// example, timeMax 2, elapsed 1.5 and deltaTime 0.5 reach 1.0, snap to the target and return
	/// -1; a -1 input stays -1.
	/// </summary>
	public static float LerpPosition(Transform src, Vector3 targetPostion, Vector3 startPosition, float timeElapsed, float timeMax){
		if (timeElapsed == -1){
			return -1f;
		}			
		timeElapsed = timeElapsed + (Time.deltaTime);	
		float percentageComplete = timeElapsed/timeMax;
		if (percentageComplete >= 1) {
			src.position = targetPostion;
			return -1f;
		}
		src.position = Vector3.Lerp (startPosition, targetPostion, percentageComplete);
		return timeElapsed;
	}
}
