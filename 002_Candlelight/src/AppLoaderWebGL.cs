/*
 * Persistent singleton for the WebGL build that tells the hosting page once, from Start, that it
 * has loaded, then switches scenes when DisplayWebGlContent is called: "true" or "1" loads scene 0
 * and turns background running on, "false" or "0" loads scene 1 and turns it off. isDisplay makes
 * repeated values do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppLoaderWebGL : MonoBehaviour {
	private bool isLoaded = false;
	private bool isDisplay = false;
	private static AppLoaderWebGL _instance;
	public static AppLoaderWebGL instance {
		get { return _instance;}
	}
	void Awake() {
		if (_instance != null){
			Destroy (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			_instance = this;
		}
	}

	void Start () {
		if(!isLoaded){
			isLoaded = true;
			Debug.Log ("send App is loaded");
			Application.ExternalCall("appSocialIsLoaded");
		}
	}
	public void DisplayWebGlContent(string display){
		Debug.Log ("received display webGL : "+display);
		if (display == "false" || display == "0") {
			if (isDisplay) {
				Debug.Log ("load preload scene");
				SceneManager.LoadScene (1);
				Application.runInBackground = false;
				isDisplay = false;
			}
		}
		if (display == "true" || display == "1") {
			if (!isDisplay) {
				Debug.Log ("load main scene");
				SceneManager.LoadScene (0);
				Application.runInBackground = true;
				isDisplay = true;
			}
		}
	}
}
