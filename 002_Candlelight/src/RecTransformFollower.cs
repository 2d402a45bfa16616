/*
 * Each frame, makes a UI element take another element's parent, local position, local scale and
 * size. It turns itself off while it has no target.
 */
using UnityEngine;

public class RecTransformFollower : MonoBehaviour {

	RectTransform targetToFollow;
	RectTransform rectTransform;

	void Start(){
		rectTransform = this.transform as RectTransform;
	}

	void Update () {
		if(targetToFollow == null){
			this.enabled = false;
			return;
		}
		// Reparenting first puts both elements under the same parent, so the copied local values
		// match the target's placement.
		CheckParent ();
		CoverTarget();
	}

	public void SetTarget(RectTransform target){
		targetToFollow = target;
		this.enabled = true;
	}

	void CheckParent(){		
		if(rectTransform.parent != targetToFollow.parent){
			rectTransform.SetParent(targetToFollow.parent);
		}
	}
	
	void CoverTarget(){
		this.rectTransform.localScale = targetToFollow.localScale;
		this.rectTransform.localPosition = targetToFollow.localPosition;
		this.rectTransform.sizeDelta = targetToFollow.sizeDelta;
	}
}
