/*
 * Drives an FGCurvePanel from drag input. Each drag step adds 0.002 of roll per horizontal pixel.
 * Releasing picks the key before or after item 0 as the snap target. Update then eases the roll
 * toward that target whenever no drag is active. Snapping runs from the first frame, toward the
 * first key set in Start.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;

public class FGCurvePanelScroller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	private FGLoop looper = new FGLoop (); 

	[Tooltip("Must be true if the scroll must be inversed")]
	public bool inverseTranslation;
	
	[Header("UI Links")]
	public FGCurvePanel curvePanel;

	[Header("Events")]
	public UnityEvent onRoll;
	public UnityEvent onSnap;

	private Vector2 lastMousePosition;

	private bool isDown;

	private FGCurveInstanceKey snapTarget;

	void Start()
	{
		this.snapTarget = this.curvePanel.curveKeys [0];
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		this.lastMousePosition = eventData.position;
		this.isDown = true;

		eventData.Use ();

		this.onRoll.Invoke ();
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector3 delta = (Vector3)(eventData.position - this.lastMousePosition);

		if (this.inverseTranslation) 
		{
			delta.x = -delta.x;
		}
		
		// Example: a 50-pixel drag to the right moves the roll by 0.1, or by -0.1 when
		// inverseTranslation is set.
		this.curvePanel.SetRollPosition (this.curvePanel.GetRollPosition () + delta.x * 0.002f);

		this.lastMousePosition = eventData.position;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		this.isDown = false;

		float currentPosition = this.curvePanel.items [0].percentPosition;

		FGCurveInstanceKey prev = this.curvePanel.GetPreviousKey (currentPosition);
		FGCurveInstanceKey next = this.curvePanel.GetNextKey (currentPosition);

		// If FGLoop's IsShortestPosition holds for prev, item 0 snaps back to it; otherwise it
		// snaps forward to next.
		if (this.looper.IsShortestPosition (currentPosition, prev.percentPosition, next.percentPosition))
		{
			this.snapTarget = prev;
		}
		else
		{
			this.snapTarget = next;
		}

		eventData.Use ();

		this.onSnap.Invoke ();
	}


	/// <summary>
	/// Gets the item at.
	/// </summary>
	/// <returns>The item at.</returns>
	/// <param name="keyIndex">Key index.</param>
	public FGCurveInstanceKey GetItemAt(int keyIndex)
	{
		// Finds the snap target's index i among curveKeys and returns the item offset from it by
		// keyIndex - i, wrapped into range. With 5 keys, the target at index 3 and keyIndex 1,
		// Repeat(-2, 5) = 3 gives items[3]. Returns null when the target is not among curveKeys.
		for(int i = 0; i < this.curvePanel.curveKeys.Length; ++i)
		{
			if (this.snapTarget == this.curvePanel.curveKeys [i]) 
			{
				return this.curvePanel.items [Mathf.RoundToInt(Mathf.Repeat ((float)(keyIndex - i), this.curvePanel.curveKeys.Length))];
			}
		}

		return null;
	}

	public bool IsSnaping()
	{
		return !this.isDown;
	}

	private void Snap()
	{
		float currentPosition = this.looper.GetNormalizedPosition (this.curvePanel.items [0].percentPosition);
		float targetPosition = this.looper.GetNormalizedPosition (this.snapTarget.percentPosition);

		// Steps toward the target at 0.8 per second, scaled by the result of GetDeltaDirection.
		float translateVal = this.looper.GetDeltaDirection(currentPosition, targetPosition) * 0.8f * Time.deltaTime;

		float distance = this.looper.GetDistance (currentPosition, targetPosition);
		// Clamps the step so it lands on the target instead of overshooting. With deltaTime 0.02
		// the step is 0.016, so 0.01 remaining becomes a step of 0.01 with the same sign.
		if (distance < Mathf.Abs (translateVal))
		{
			translateVal = translateVal > 0 ? distance : -distance;
		}

		this.curvePanel.SetRollPosition (this.curvePanel.GetRollPosition () + translateVal);
	}

	void Update () 
	{
		if (!this.isDown) 
		{
			this.Snap ();
		}
	}
}
