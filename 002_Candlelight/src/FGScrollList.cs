/*
 * Feeds Hashtable rows into an EnhancedScroller as a list or a grid, and sizes cells either from
 * given sizes or from the item prefab's RectTransform. After each load it sets the loop and
 * scrollbar state. When outlineOptimization is on, Update uses FGScrollListContent to turn item
 * outlines off while the list scrolls fast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI;

public class FGScrollList : MonoBehaviour
{
	public static string ON_ITEM_CLICK = "ON_ITEM_CLICK";

	public EnhancedScroller listScroller;
	public direction directionScrollerList;
	[Header("Optimizations")] public bool outlineOptimization = false;
	public float velocityThreshold = 10.0f;
	FGScrollListContent content;
	List<object> data = null;

	public enum direction
	{
		vertical,
		horizontal
	}

	void Start()
	{
		// The content component is looked up only here, so Update relies on outlineOptimization
		// already being true at Start.
		if (outlineOptimization)
			content = listScroller.listItemContainer.GetComponent<FGScrollListContent>();
	}

	void Update()
	{
		// Only the vertical velocity is read: with threshold 10, a velocity.y of -25 hides the
		// outlines and -4 shows them again.
		if (outlineOptimization)
			content.enableOutline(Mathf.Abs(listScroller.scrollRect.velocity.y) < velocityThreshold);
	}

	public void LoadData(ArrayList dataList, List<float> sizes)
	{
		// receive notifications when the list item is pressed
		listScroller.itemSelected = ListItemSelected;

		// create list of data list
		List<Hashtable> m_list = new List<Hashtable>();
		// Each entry is cast with as, so an entry that is not a Hashtable becomes a null row
		// rather than an exception.
		for (int i = 0; i < dataList.Count; i++)
		{
			Hashtable dataHash = dataList[i] as Hashtable;
			m_list.Add(dataList[i] as Hashtable);
		}

		// reload with sizes variable
		listScroller.Reload(m_list, sizes);

		// ListLoop sets the scrollbar from loop; when the list does not loop, the check below then
		// overrides it from showScrollBar.
		ListLoop();

		if (!listScroller.loop)
			listScroller.SetScrollBarDisplayMode(listScroller.showScrollBar ? EnhancedScroller.ScrollbarDisplayMode.Always : EnhancedScroller.ScrollbarDisplayMode.Hidden);
	}

	public void OnScrolled(Vector2 position)
	{
		this.listScroller.ScrollbarScrolled((directionScrollerList == direction.horizontal) ? position.x : position.y);
	}


	public void LoadData(ArrayList dataList)
	{
		// receive notifications when the list item is pressed
		listScroller.itemSelected = ListItemSelected;

		// create list of data list
		List<Hashtable> m_list = new List<Hashtable>();
		for (int i = 0; i < dataList.Count; i++)
		{
			Hashtable dataHash = dataList[i] as Hashtable;
			m_list.Add(dataList[i] as Hashtable);
		}
		
		// Every cell gets the prefab's height for a vertical list or its width for a horizontal
		// one.
		if (directionScrollerList == direction.vertical)
	    		listScroller.Reload(m_list, listScroller.listItemPrefab.GetComponent<RectTransform>().rect.height);
	    	else
	    		listScroller.Reload(m_list, listScroller.listItemPrefab.GetComponent<RectTransform>().rect.width);

		ListLoop();

		if (!listScroller.loop)
			listScroller.SetScrollBarDisplayMode(listScroller.showScrollBar ? EnhancedScroller.ScrollbarDisplayMode.Always : EnhancedScroller.ScrollbarDisplayMode.Hidden);
	}

	public void LoadDataGrid(ArrayList dataList, float index = -1)
	{
		// receive notifications when the list item is pressed
		listScroller.itemSelected = ListItemSelected;

		// create list of data list
		List<Hashtable> m_list = new List<Hashtable>();
		for (int i = 0; i < dataList.Count; i++)
		{
			Hashtable dataHash = dataList[i] as Hashtable;
			m_list.Add(dataList[i] as Hashtable);
		}

		listScroller.CalculateNbDataForGrid(m_list.Count);
		// The default -1 keeps the scroller's current index; any other value reloads the grid at
		// that index.
		if (index == -1)
			listScroller.ReloadInGrid(m_list, listScroller.listItemPrefab.GetComponent<RectTransform>().rect, listScroller.GetCurrentIndex());
		else
			listScroller.ReloadInGrid(m_list, listScroller.listItemPrefab.GetComponent<RectTransform>().rect, index);

		if (!listScroller.loop)
			listScroller.SetScrollBarDisplayMode(listScroller.showScrollBar ? EnhancedScroller.ScrollbarDisplayMode.Always : EnhancedScroller.ScrollbarDisplayMode.Hidden);
	}
	
	public void JumpToIndex(InputField jumpToInput)
	{
		float index;
		// Text that does not parse as a float leaves the scroller where it is.
		if (!float.TryParse(jumpToInput.text, out index))
			return;
		listScroller.JumpToIndex(index);
	}

	public void ListLoop()
	{
		// Outside play mode nothing is changed here and the loop is not started.
		if (!Application.isPlaying)
			return;

		listScroller.SetScrollBarDisplayMode(listScroller.loop ? EnhancedScroller.ScrollbarDisplayMode.Hidden : EnhancedScroller.ScrollbarDisplayMode.Always);

		listScroller.StartLoop();
	}

	void ListItemSelected(ListItemBase listItemBase)
	{
		FGListItem listItem = listItemBase as FGListItem;
	}
}
