/*
 * While follow is set, moves an object smoothly toward another transform's position, rotation and
 * scale. It snaps the object there when Teleport is called, and when gizmos are drawn outside play
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TransformFollower : MonoBehaviour
{
	public Transform transformToFollow;
	public bool follow = false;
	
	[Header("Parameters")]
	public Vector3 followPosition = Vector3.one;
	public Vector3 followRotation = Vector3.one;
	public Vector3 followScale = Vector3.one;
	public float speed = 1;


	void Update ()
	{
		if(!follow)
			return;

		// Each frame covers the fraction deltaTime*speed of the remaining gap, about 1.7% at speed
		// 1 and 60 fps. The object therefore eases in without an exact finish; at a fraction of 1
		// or more, Lerp clamps and snaps.
		this.transform.position = Vector3.Lerp(this.transform.position, transformToFollow.position, Time.deltaTime * speed);
		this.transform.rotation = Quaternion.Lerp(this.transform.rotation, transformToFollow.rotation, Time.deltaTime * speed);
		this.transform.localScale = Vector3.Lerp(this.transform.localScale, transformToFollow.localScale, Time.deltaTime * speed);
	}

	public void SetFollow(bool follow){
		this.follow = follow;
	}

	public void Teleport ()
	{
		this.transform.position = transformToFollow.position;
		this.transform.rotation = transformToFollow.rotation;
		this.transform.localScale = transformToFollow.localScale;
	}

	void OnDrawGizmos ()
	{
		if(!Application.isPlaying)
		{
			this.transform.position = transformToFollow.position;
			this.transform.rotation = transformToFollow.rotation;
			this.transform.localScale = transformToFollow.localScale;
		}
	}
}
