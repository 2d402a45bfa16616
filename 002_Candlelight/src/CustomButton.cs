/*
 * On pointer down, reports groupId, as assigned by a group, to OnClick; when isOn starts true,
 * Awake plays the pressed animation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class CustomButton : MonoBehaviour, IPointerDownHandler {
  public Action<int> OnClick;
  [HideInInspector]
  public int groupId;
  public bool isOn;
  public CustomToggleGroup group;
  public string Anim_Pressed;
  public string Anim_Released;

  protected void Awake() {
    if (isOn) {
      GetComponent<Animator>().Play(Anim_Pressed);
    }
  }

  public void OnPointerDown(PointerEventData eventData) {
    OnClick(groupId);
  }
}
