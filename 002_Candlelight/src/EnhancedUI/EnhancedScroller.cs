// The list of FGScrollList, TopTeamsPanel, SearchTeamPanel and InboxPanel: builds one listItemPrefab copy per data
// row under listItemContainer, lays them out along the scroll axis (scrollRect.horizontal picks the axis), hands each
// row its Hashtable and reports the selected row. A looping list holds three copies of the data and keeps the view in
// the middle one.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI
{
	public class EnhancedScroller : MonoBehaviour
	{
		public enum ScrollbarDisplayMode { Always, Hidden }

		public GameObject listItemPrefab;
		public GameObject listItemContainer;
		public ScrollRect scrollRect;
		public bool loop;
		public bool showScrollBar = true;
		public ItemSelectedDelegate itemSelected;

		ScrollbarDisplayMode scrollbarMode;
		List<ListItemBase> items = new List<ListItemBase>();
		List<int> itemIndexes = new List<int>();
		List<float> itemOffsets = new List<float>();
		int dataCount;
		int columns = 1;
		float contentSize;
		float position;

		bool Vertical { get { return scrollRect == null || !scrollRect.horizontal; } }

		public void Reload(List<Hashtable> data, float size)
		{
			List<float> sizes = new List<float>();
			for (int i = 0; i < data.Count; i++)
				sizes.Add(size);
			Reload(data, sizes);
		}

		public void Reload(List<Hashtable> data, List<float> sizes)
		{
			columns = 1;
			Build(data, sizes, 0f);
		}

		// Works out how many rows fit across the view for the prefab's cell; ReloadInGrid lays out with it.
		public void CalculateNbDataForGrid(int count)
		{
			Rect cell = listItemPrefab.GetComponent<RectTransform>().rect;
			float cellAcross = Vertical ? cell.width : cell.height;
			columns = cellAcross > 0 ? Mathf.Max(1, Mathf.FloorToInt(ViewSize(false) / cellAcross)) : 1;
		}

		public void ReloadInGrid(List<Hashtable> data, Rect cell, float startIndex)
		{
			List<float> sizes = new List<float>();
			for (int i = 0; i < data.Count; i += columns)
				sizes.Add(Vertical ? cell.height : cell.width);
			Build(data, sizes, Vertical ? cell.width : cell.height);
			JumpToIndex(startIndex);
		}

		// sizes holds one entry per line of columns rows.
		void Build(List<Hashtable> data, List<float> sizes, float cellAcross)
		{
			ClearListIntem();
			dataCount = data.Count;
			int copies = loop && data.Count > 0 ? 3 : 1;
			float offset = 0f;
			for (int c = 0; c < copies; c++) {
				for (int i = 0; i < data.Count; i++) {
					float size = sizes[i / columns];
					int across = i % columns;
					GameObject go = Instantiate(listItemPrefab);
					go.transform.SetParent(listItemContainer.transform, false);
					go.SetActive(true);
					go.GetComponent<RectTransform>().anchoredPosition = Vertical ? new Vector2(across * cellAcross, -offset) : new Vector2(offset, -across * cellAcross);
					ListItemBase item = go.GetComponent<ListItemBase>();
					item.selected = ItemSelected;
					items.Add(item);
					itemIndexes.Add(i);
					itemOffsets.Add(offset);
					item.SetData(data[i]);
					if (across == columns - 1 || i == data.Count - 1)
						offset += size;
				}
			}
			contentSize = offset;
			RectTransform content = listItemContainer.GetComponent<RectTransform>();
			Vector2 s = content.sizeDelta;
			content.sizeDelta = Vertical ? new Vector2(s.x, contentSize) : new Vector2(contentSize, s.y);
		}

		void ItemSelected(ListItemBase item)
		{
			if (itemSelected != null)
				itemSelected(item);
		}

		public void ClearListIntem()
		{
			foreach (ListItemBase item in items)
				if (item != null)
					Destroy(item.gameObject);
			items.Clear();
			itemIndexes.Clear();
			itemOffsets.Clear();
			dataCount = 0;
			contentSize = 0f;
		}

		public void SetScrollBarDisplayMode(ScrollbarDisplayMode mode)
		{
			scrollbarMode = mode;
		}

		// Data index of the first row of the line at the top (left) of the view.
		public float GetCurrentIndex()
		{
			float offset = GetOffset();
			int found = -1;
			for (int i = 0; i < items.Count; i++)
				if (itemOffsets[i] <= offset + 0.5f && (found == -1 || itemOffsets[i] > itemOffsets[found]))
					found = i;
			return found == -1 ? 0f : itemIndexes[found];
		}

		public void JumpToIndex(float index)
		{
			if (dataCount == 0)
				return;
			int i = Mathf.Clamp(Mathf.FloorToInt(index), 0, dataCount - 1);
			if (loop)
				i += dataCount;
			float next = i + columns < items.Count ? itemOffsets[i + columns] : contentSize;
			SetOffset(itemOffsets[i] + (index - Mathf.FloorToInt(index)) * (next - itemOffsets[i]));
		}

		// pos is the scroll view's normalized position on the list's axis (vertical: 1 at the top); a looping list
		// that leaves the middle copy is moved back into it by one copy's length.
		public void ScrollbarScrolled(float pos)
		{
			float offset = (Vertical ? 1f - pos : pos) * MaxOffset();
			if (loop && dataCount > 0) {
				float copy = contentSize / 3f;
				if (offset < copy)
					offset += copy;
				else if (offset >= 2f * copy)
					offset -= copy;
			}
			SetOffset(offset);
		}

		public void StartLoop()
		{
			if (loop)
				JumpToIndex(0f);
		}

		float ViewSize(bool alongAxis)
		{
			if (scrollRect == null)
				return 0f;
			Rect view = scrollRect.GetComponent<RectTransform>().rect;
			return Vertical == alongAxis ? view.height : view.width;
		}

		float MaxOffset()
		{
			return Mathf.Max(0f, contentSize - ViewSize(true));
		}

		float GetOffset()
		{
			float p = Vertical && scrollRect != null ? 1f - scrollRect.verticalNormalizedPosition : position;
			return p * MaxOffset();
		}

		void SetOffset(float offset)
		{
			float max = MaxOffset();
			position = max > 0f ? Mathf.Clamp01(offset / max) : 0f;
			if (Vertical && scrollRect != null)
				scrollRect.verticalNormalizedPosition = 1f - position;
		}
	}
}
