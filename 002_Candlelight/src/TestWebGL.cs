/*
 * Debug buttons that log and then show or hide the WebGL content by passing "true" or "false".
 */
using UnityEngine;

public class TestWebGL : MonoBehaviour {

	public void TestDisplay() {
		Debug.Log("TestDisplay");
		AppLoaderWebGL.instance.DisplayWebGlContent("true");
	}

	public void TestHide() {
		Debug.Log("TestHide");
		AppLoaderWebGL.instance.DisplayWebGlContent("false");
	}
}
