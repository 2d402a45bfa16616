// The app's side of the platform game services (Google Play Games / Game Center). It hands on to the sign-in stand-in
// (stubs/Libraries/SignIn.cs) and tells ConnectManager the outcome through Messenger.
using UnityEngine;
using System.Collections;

public static class MobileGameServices {

	public enum GameServiceConnection {
		Connected,
		Disconnected,
	}

	public static string ON_GAMESERVICES_CONNECT = "ON_GAMESERVICES_CONNECT";
	public static string ON_GAMESERVICES_DISCONNECT = "ON_GAMESERVICES_DISCONNECT";
	public static string ON_GAMESERVICES_CANCELLED_FIRST_TIME = "ON_GAMESERVICES_CANCELLED_FIRST_TIME";

	private static bool IsSignedIn() {
		return SignInStandIn.GameServicesAccount != null;
	}

	// A sign-in, or one while already signed in, broadcasts the portal and its account id; a refused interactive
	// sign-in (the prompt of a first launch) is broadcast as cancelled.
	public static void SignIn(bool interactive) {
		string account = IsSignedIn() ? SignInStandIn.GameServicesAccount : SignInStandIn.SignInGameServices();
		if (account == null) {
			Debug.Log("[MobileGameServices] sign-in refused (interactive " + interactive + ")");
			if (interactive)
				Messenger.Broadcast(ON_GAMESERVICES_CANCELLED_FIRST_TIME);
			return;
		}
		Hashtable args = new Hashtable();
		args.Add(ConnectManager.ARGS_PORTAL, Application.platform == RuntimePlatform.IPhonePlayer ? "GameCenter" : "GooglePlay");
		args.Add(ConnectManager.ARGS_PORTAL_ID, account);
		Messenger.Broadcast<Hashtable>(ON_GAMESERVICES_CONNECT, args);
	}

	public static void Logout(bool interactive) {
		if (!IsSignedIn())
			return;
		Debug.Log("[MobileGameServices] logout (interactive " + interactive + ")");
		SignInStandIn.SignOutGameServices();
		Messenger.Broadcast(ON_GAMESERVICES_DISCONNECT);
	}

	public static void ConnectButtonPress() {
		if (IsSignedIn())
			Logout(true);
		else
			SignIn(true);
	}
}
