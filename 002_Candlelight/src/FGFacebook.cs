// The app's side of Facebook, handing on to the SPFacebook stand-in (stubs/Libraries/SignIn.cs).
using UnityEngine;

public static class FGFacebook {

	public static string FB_INIT_SUCCESS = "FB_INIT_SUCCESS";

	public static void Init() {
		Debug.Log("[FGFacebook] Init, logged in: " + SPFacebook.Instance.IsLoggedIn);
		Messenger.Broadcast(FB_INIT_SUCCESS);
	}

	public static void Logout() {
		SPFacebook.Instance.Logout();
	}
}
