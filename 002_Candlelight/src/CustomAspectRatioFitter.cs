/*
 * Every frame, in the editor too, sizes this RectTransform to a square whose side is the screen's
 * longer dimension.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CustomAspectRatioFitter : MonoBehaviour {
  void Update () {
    var sizeDelta = GetComponent<RectTransform> ().sizeDelta;
    sizeDelta.x = Mathf.Max(Screen.width, Screen.height);
    sizeDelta.y = Mathf.Max(Screen.width, Screen.height);
    GetComponent<RectTransform> ().sizeDelta = sizeDelta;  
  }
}
