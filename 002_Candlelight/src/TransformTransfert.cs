/*
 * Copies the selected axes of world position, Euler rotation and local scale from source to target
 * every frame. Axes left unselected keep the target's own values. It also activates and
 * deactivates the target along with this component.
 */
using UnityEngine;

public class TransformTransfert : MonoBehaviour
{
	
	public Transform source;
	
	public Transform target;
	
	
	public bool eventEnable = true;
	
	public bool eventDisable = true;
	
	//PositionTransfert
	public bool positionX = true;
	
	public bool positionY = true;
	
	public bool positionZ = true;
	
	
	//RotationTransfert
	public bool rotationX = true;
	
	public bool rotationY = true;
	
	public bool rotationZ = true;
	
	public bool scaleX = true;
	
	public bool scaleY = true;
	
	public bool scaleZ = true;
	
	/// <summary>
	/// With eventEnable set, enabling this component activates the target.
	/// </summary>
	void OnEnable(){
		if(eventEnable)
			target.gameObject.SetActive(true);
	}

	void OnDisable(){
		if(eventDisable)
			target.gameObject.SetActive(false);
	}

	void Start ()
	{
		// Applies the copy once at start as well as every frame.
		Update ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
				
		Vector3 position = target.transform.position;
		if (positionX) {
			position.x = source.transform.position.x;
		}
		if (positionY) {
			position.y = source.transform.position.y;
		}
		if (positionZ) {
			position.z = source.transform.position.z;
		}
		
		
		// Single axes are mixed in Euler angles read back in the 0 to 360 range, so copying only
		// some axes can give an orientation that matches neither transform.
		Vector3 orientation = target.transform.rotation.eulerAngles;
		if (rotationX) {
			orientation.x = source.transform.rotation.eulerAngles.x;
		}
		if (rotationY) {
			orientation.y = source.transform.rotation.eulerAngles.y;
		}
		if (rotationZ) {
			orientation.z = source.transform.rotation.eulerAngles.z;
		}
		
		
		
		// Local scale is copied, so under differently scaled parents the world sizes differ.
		Vector3 size = target.transform.localScale;
		if (scaleX) {
			size.x = source.transform.localScale.x;
		}
		if (scaleY) {
			size.y = source.transform.localScale.y;
		}
		if (scaleZ) {
			size.z = source.transform.localScale.z;
		}
		
		
		target.transform.position = position;
		target.transform.rotation = Quaternion.Euler ( orientation );
		target.transform.localScale = size;
	}
}
