/*
 * Forwards a pointer click on this object to the callback given by Set, passing the id stored with
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickEventHandeled : MonoBehaviour, IPointerClickHandler {
    private int id;
    private System.Action<int> callback;

    public void Set (int id, System.Action<int> callback) {
        this.id = id;
        this.callback = callback;
    }

    public void OnPointerClick(PointerEventData eventData) {
        callback(id);
    }
}
