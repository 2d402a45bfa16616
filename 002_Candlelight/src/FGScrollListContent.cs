/*
 * Tracks the Outline components under a scroll list's item container so they can be switched
 * together. The container instance adds a child instance to each new child object. Each child
 * registers its Outline array with the container while enabled and unregisters when disabled.
 * enableOutline then toggles the registered arrays, touching only those whose stored state
 * differs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FGScrollListContent : MonoBehaviour
{
	public FGScrollList scrollList;

	[HideInInspector] public bool isChild = false;
	[HideInInspector] public FGScrollListContent parentContent;
	FGScrollListContentChild childRegistration = null;
	List<FGScrollListContentChild> children = new List<FGScrollListContentChild>();
	Transform myTransform;
	[HideInInspector] public bool outlineEnabled = true;

	[Serializable]
	public class FGScrollListContentChild
	{
		public Outline[] outlines;
		public bool previousOutlinesState;
	}

	void Awake()
	{
		myTransform = transform;
	}

	void OnTransformChildrenChanged()
	{
		if (!isChild)
		{
			// This runs again on every child change, but the null check keeps an item from getting
			// a second component.
			foreach (Transform child in myTransform)
			{
				if (child.GetComponent<FGScrollListContent>() == null)
				{
					FGScrollListContent childContent = child.gameObject.AddComponent<FGScrollListContent>();
					childContent.isChild = true;
					childContent.parentContent = this;
				}
			}
		}
		else
		{
			// Disabling and then re-enabling re-registers with a fresh GetComponentsInChildren,
			// which picks up outlines added or removed under this item.
			OnDisable();
			OnEnable();
		}
	}

	void Start()
	{
		// AddComponent enables the component before isChild and parentContent are set, so OnEnable
		// skipped registration and it happens here instead.
		if (isChild && childRegistration == null)
			childRegistration = parentContent.registerChild(GetComponentsInChildren<Outline>());
	}

	void OnEnable()
	{
		if (isChild && childRegistration == null)
		{
			childRegistration = parentContent.registerChild(GetComponentsInChildren<Outline>());
			foreach (Outline outline in childRegistration.outlines)
				outline.enabled = parentContent.outlineEnabled;
			childRegistration.previousOutlinesState = parentContent.outlineEnabled;
		}
	}

	void OnDisable()
	{
		if (isChild && childRegistration != null)
		{
			parentContent.removeChild(childRegistration);
			childRegistration = null;
		}
	}

	public void enableOutline(bool _enable)
	{
		outlineEnabled = _enable;
		foreach (FGScrollListContentChild child in children)
		{
			if (child.previousOutlinesState != _enable)
			{
				// set the state new outline state on the children
				foreach (Outline outline in child.outlines)
					outline.enabled = _enable;
				child.previousOutlinesState = _enable;
			}
		}
	}

	public void removeChild(FGScrollListContentChild _child)
    	{
    		children.Remove(_child);
    	}
    	
    	public void addChild(FGScrollListContentChild _child)
    	{
    		children.Add(_child);
    	}
    	
    	public FGScrollListContentChild registerChild(Outline[] _outlines)
    	{
    		FGScrollListContentChild child = new FGScrollListContentChild();
    		child.outlines = new Outline[_outlines.Length];
    		child.outlines = _outlines;
    		// Starting at true means a later enableOutline(false) will switch these outlines off.
    		child.previousOutlinesState = true;
		addChild(child);
    		return child;
    	}
}
