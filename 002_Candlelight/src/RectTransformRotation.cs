using UnityEngine;

public class RectTransformRotation : MonoBehaviour{
	
	private RectTransform myRectTransform;
	public float RotationSpeed = 1.0f;
	public bool ResetOnEnable = true;
	
	// Use this for initialization
	void Awake () {
		this.myRectTransform = this.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is in degrees per second around Z, so framerate does not change the spin rate.
		this.myRectTransform.Rotate (new Vector3(0,0,RotationSpeed)*Time.deltaTime);
	}
	
	void OnEnable()
	{
		// Each enable starts from zero rotation; ResetOnEnable is not read here, so this happens
		// regardless.
		this.myRectTransform.rotation = Quaternion.identity;
	}
}
