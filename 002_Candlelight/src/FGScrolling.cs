/*
 * Slides this layout sideways in steps of offset. After timeBetweenSwitch seconds idle, it
 * animates toward the next stop over timeAnimSwitch and reverses at either end. Unscaled time
 * keeps it moving when the time scale is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGScrolling : MonoBehaviour {

	public float offset = 0;

	private float timer = 0;
	private float xInit = 0;
	private float xTo = 0;
	private bool animated = false;
	private float way = 1;

	public float timeBetweenSwitch = 2;
	public float timeAnimSwitch = 0.5f;

	void Start() {
	}
	
	void Update () {

		float progress = 0;
		timer += Time.unscaledDeltaTime;
		if(animated) {

			if(timer > timeAnimSwitch) {
				this.Stop();
			} else {
				progress = Mathf.Min ( 1, timer / timeAnimSwitch);
				
				float newX = xInit - offset * progress * way;
				if(way == 1f)
					newX = Mathf.Max(newX, xTo);
				else
					newX = Mathf.Min(newX, xTo);
				
				this.transform.localPosition = new Vector3 (
					newX,
					this.transform.localPosition.y,
					this.transform.localPosition.z);
			}

		} else {

			if(timer > timeBetweenSwitch) {
				this.Animate();
			}
		}
	}

	void Animate() {
		this.animated = true;
		xInit = this.transform.localPosition.x;
		// Stops are clamped between 0 and -(width) + offset - spacing. With width 1000, offset 200
		// and spacing 10 the left end is -810, so from -800 the next stop is -810 and way flips to
		// -1.
		xTo = Mathf.Max(this.transform.localPosition.x - offset * way, -GetComponent<RectTransform>().sizeDelta.x + offset - GetComponent<HorizontalLayoutGroup>().spacing );
		xTo = Mathf.Min(xTo, 0);
		timer = 0;
	}

	void Stop() {
		this.animated = false;
		timer = 0;

		this.transform.localPosition = new Vector3 (
			this.xTo,
			this.transform.localPosition.y,
			this.transform.localPosition.z);

		if(this.xTo == -GetComponent<RectTransform>().sizeDelta.x + offset - GetComponent<HorizontalLayoutGroup>().spacing) {
			this.way = -1;
		}
		else if(this.xTo == 0) {
			this.way = 1;
		}
	}
}
