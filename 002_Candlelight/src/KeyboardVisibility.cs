/*
 * Each frame sizes a layout placeholder to the on-screen keyboard height minus bottomOffset, never
 * below zero, so the layout above it moves up. simulateKeyboard supplies a fixed height instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyboardVisibility : MonoBehaviour {

	public float bottomOffset = 0;
	public LayoutElement keyboardPlaceholder;

	//Simulation de taille (à noter que www.input.area renvoie toujours 0,0,0,0 via mydef)
	public bool simulateKeyboard = false;
	public int simulateKeyboardHeight = 0;
	
	public int GetKeyboardSize()
	{
		// On Android, the keyboard height is the screen height minus the visible window frame, for
		// example 1920 - 1200 = 720.
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject View = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
			using (AndroidJavaObject Rct = new AndroidJavaObject("android.graphics.Rect"))
			{
				View.Call("getWindowVisibleDisplayFrame", Rct);
				return Screen.height - Rct.Call<int>("height");
			}
		}
	}

	private void updatePlaceholder (int _keyboardHeight) {
		keyboardPlaceholder.minHeight = _keyboardHeight - bottomOffset;
		// With 720 and a bottomOffset of 100 the height is 620; a larger offset clamps it to 0.
		if (keyboardPlaceholder.minHeight < 0) keyboardPlaceholder.minHeight = 0;
	}

	private void debug () {
		Debug.Log (TouchScreenKeyboard.visible);
		Debug.Log (TouchScreenKeyboard.area);
		Debug.Log (GetKeyboardSize ());
	}
	
	void Update () {
		if (simulateKeyboard) {
			updatePlaceholder (simulateKeyboardHeight);
		} else {
			updatePlaceholder (GetKeyboardSize ());
		}
	}
}
