/*
 * Catches drag events on the card panel and passes their deltas on to PanelCards. It also reports
 * its own RectTransform size to the layout system as a fixed size.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

public class PanelCardEventCatcher : UIBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, ILayoutElement {
    public PanelCards panelCard;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Drags go through for pointer id -1 (the left mouse button), or for any pointer while
        // touches exist. The event is marked used so it is not handled again.
        if (eventData.pointerId != -1 && Input.touchCount <= 0) return;
        eventData.Use();
        panelCard.OnBeginDrag(eventData.delta);
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerId != -1 && Input.touchCount <= 0) return;
        eventData.Use();
        panelCard.OnDrag(eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.pointerId != -1 && Input.touchCount <= 0) return;
        eventData.Use();
        panelCard.OnEndDrag(eventData.delta);
    }

    float height, width;
    /// <summary>
    /// Min and preferred sizes are cached from sizeDelta, and the flexible sizes are 0, so a parent
    /// layout keeps this element at its current size.
    /// </summary>
    public void CalculateLayoutInputHorizontal()
    {
        OnRectTransformDimensionsChange();
        width = this.GetComponent<RectTransform>().sizeDelta.x;
    }
    public void CalculateLayoutInputVertical()
    {
        height = this.GetComponent<RectTransform>().sizeDelta.y;
    }
    public float minWidth { get { return width; } }
    public float preferredWidth { get { return width; } }
    public float flexibleWidth { get { return 0; } }
    public float minHeight { get { return height; } }
    public float preferredHeight { get { return height; } }
    public float flexibleHeight { get { return 0; } }
    public int layoutPriority { get { return 0; } }
}
