using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CustomToggleGroup : MonoBehaviour {
  public int index;
  List<CustomButton> togs = new List<CustomButton>();

  /// <summary>
  /// Indexes child buttons in hierarchy order and subscribes to each; every re-enable adds them and
  /// the handler again.
  /// </summary>
  void OnEnable() {
    var buttons = GetComponentsInChildren<CustomButton>();
    for (int i = 0; i < buttons.Length; i++) {
      var tog = buttons[i];
      togs.Add(tog);
      tog.groupId = i;
      tog.OnClick += (int index) => OnClick(index);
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
