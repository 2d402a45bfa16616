/*
 * Manages top and bottom hint images for a ScrollRect. It enables scrolling only when the content
 * is larger than the ScrollRect along its scroll axis. On each value change it shows the top image
 * unless the view is scrolled near the top, and the bottom image unless it is near the bottom.
 * Both checks run 0.05 s after they are requested, through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGScrollView : MonoBehaviour {

	[Header("Images to show when srollable")]
	public Image topImgToShow;
	public Image bottomImgToShow;

	private ScrollRect scrollRect;
	private bool isContentScrollable = false;
	private float verticalScrollValueChanged;

	[Header("Show top img when value inf to X")]
	public float valueToShowTopImg = 0.95f;
	[Header("Show bottom img when value sup to X")]
	public float valueToShowBottomImg = 0.05f;

	private float defaultScrollValue = 1f;

	void Awake () {
		scrollRect = GetComponent<ScrollRect>();
	}
	void Start () {
		this.updateIsContentScrollable(defaultScrollValue);
	}

	public void updateIsContentScrollable(float pos = 1f) {

		if(this.scrollRect == null)
			this.scrollRect = GetComponent<ScrollRect>();

		this.defaultScrollValue = pos;
		// The size check runs 0.05 s later, so it reads the rects as they are at that time.
		Invoke("WaitBeforeUpdateScroll", 0.05f);
	}

	void WaitBeforeUpdateScroll() {

		if(scrollRect.horizontal) {

			// Only the horizontal flag picks the axis; when it is off, heights are compared.
			this.isContentScrollable = scrollRect.GetComponent<RectTransform>().rect.width < scrollRect.content.GetComponent<RectTransform>().rect.width;
		} else {

			this.isContentScrollable = scrollRect.GetComponent<RectTransform>().rect.height < scrollRect.content.GetComponent<RectTransform>().rect.height;
		}

		if(!this.isContentScrollable) {
			this.scrollRect.enabled = false;//can't scroll
		} else {
			this.scrollRect.enabled = true;//can scroll
		}

		OnVerticalScrollValueChange(defaultScrollValue);
	}

	public void OnVerticalScrollValueChange(Vector2 position)
	{
		OnVerticalScrollValueChange(scrollRect.horizontal?position.x:position.y);
	}
	public void OnVerticalScrollValueChange(float value)
	{

		if(!this.isContentScrollable) {

			this.topImgToShow.gameObject.SetActive(false);
			this.bottomImgToShow.gameObject.SetActive(false);

			return;
		}

		verticalScrollValueChanged = value;
		// Each call schedules its own delayed update, and each of those reads the latest stored
		// value. Example: value 1 (top) hides the top image and shows the bottom one.
		Invoke ("WaitBeforeDesactivation", 0.05f);
	}
	void WaitBeforeDesactivation()
	{
		this.topImgToShow.gameObject.SetActive(verticalScrollValueChanged < valueToShowTopImg);
		this.bottomImgToShow.gameObject.SetActive(verticalScrollValueChanged > valueToShowBottomImg);
	}
}
