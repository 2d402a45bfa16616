using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CustomToggleGroup : MonoBehaviour {
  public int index;
  List<CustomButton> togs = new List<CustomButton>();

  /// <summary>
  /// Indexes child buttons in hierarchy order and subscribes to each; a re-enable lists them and
  /// subscribes afresh.
  /// </summary>
  void OnEnable() {
    togs.Clear();
    var buttons = GetComponentsInChildren<CustomButton>();
    for (int i = 0; i < buttons.Length; i++) {
      var tog = buttons[i];
      togs.Add(tog);
      tog.groupId = i;
      tog.OnClick -= OnClick;
      tog.OnClick += OnClick;
    }
  }

  /// <summary>
  /// Plays pressed on the chosen button and released on the rest.
  /// </summary>
  private void OnClick(int index) {
    this.index = index;
    for (int i = 0; i < togs.Count; i++) {
      if (i == index) {
        togs[i].GetComponent<Animator>().Play(togs[i].Anim_Pressed);
      }
      else {
        togs[i].GetComponent<Animator>().Play(togs[i].Anim_Released);
      }
    }

  }
}
