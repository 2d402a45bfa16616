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
		// With ResetOnEnable, each enable starts from zero rotation.
		if (ResetOnEnable)
			this.myRectTransform.rotation = Quaternion.identity;
	}
}
