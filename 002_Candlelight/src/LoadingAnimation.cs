/*
 * Bobs each element up and down from its start position by the curve value times Amplitude,
 * looping every Duration seconds with a phase offset for each element.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour {

	[System.Serializable]
	public class LoadingAnimationElement {
        public RectTransform rectTransform;
		[Range(-1.0f, 1.0f)]
		public float offset;
		[HideInInspector]
		public Vector3 initPos;
	}
	
	public LoadingAnimationElement[] Elements;
	public AnimationCurve Curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public float Duration = 1.0f;
	public float Amplitude = 1.0f;
	
	void Start () {
		foreach (LoadingAnimationElement el in Elements) {
			// Captured once; every frame each position is set relative to this value.
			el.initPos = el.rectTransform.anchoredPosition;
		}
	}

	private float timer;
	void Update () {
		timer += Time.deltaTime;
		
		while (timer > Duration) timer -= Duration;
		
		foreach (LoadingAnimationElement el in Elements) {
			// With a Duration of 1 and a timer of 0.3, an offset of 0.5 gives 0.8, and an offset
			// of 0.9 gives 1.2, which wraps to 0.2.
			float checkedTimer = timer / Duration + el.offset * Duration;
			
			while (checkedTimer > Duration) checkedTimer -= Duration;
			
			float curveValue = Curve.Evaluate (checkedTimer);
			


            el.rectTransform.anchoredPosition = new Vector2(el.initPos.x, el.initPos.y + curveValue * Amplitude);
		}
	}
}
