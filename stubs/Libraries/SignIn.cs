// Stand-in for the outside sign-in services: the platform game services (Google Play Games / Game Center) and
// the Facebook SDK wrapper SPFacebook. Nobody is signed in: a sign-in succeeds only with an account that a
// test's own call to SignInStandIn.AllowGameServices / AllowFacebook allowed first.
using System;

public static class SignInStandIn {

	private static string allowedGameServices;
	private static string allowedFacebook;

	public static string GameServicesAccount { get; private set; }

	// Test-only switches: the account the next sign-in gets. null refuses sign-ins again and ends the session.
	public static void AllowGameServices(string playerId) {
		allowedGameServices = playerId;
		if (playerId == null)
			GameServicesAccount = null;
	}

	public static void AllowFacebook(string userId) {
		allowedFacebook = userId;
		if (userId == null)
			SPFacebook.Instance.userId = null;
	}

	// The account signed in, or null when the sign-in is refused (as when the player cancels it).
	public static string SignInGameServices() {
		GameServicesAccount = allowedGameServices;
		return GameServicesAccount;
	}

	public static void SignOutGameServices() {
		GameServicesAccount = null;
	}

	internal static string SignInFacebook() {
		return allowedFacebook;
	}
}

public class SPFacebook {

	private static SPFacebook instance;

	public static Action<FB_LoginResult> OnAuthCompleteAction;
	public static Action OnLogOut;

	internal string userId;

	public static SPFacebook Instance {
		get {
			if (instance == null)
				instance = new SPFacebook();
			return instance;
		}
	}

	public bool IsLoggedIn {
		get { return userId != null; }
	}

	public void Login() {
		userId = SignInStandIn.SignInFacebook();
		FB_LoginResult result = new FB_LoginResult(userId == null, userId == null ? "{\"error\":\"cancelled\"}" : "{\"user_id\":\"" + userId + "\"}");
		if (OnAuthCompleteAction != null)
			OnAuthCompleteAction(result);
	}

	public void Logout() {
		userId = null;
		if (OnLogOut != null)
			OnLogOut();
	}
}

public class FB_LoginResult {

	public bool IsCanceled { get; private set; }
	public bool IsFailed { get; private set; }
	public string RawData { get; private set; }

	internal FB_LoginResult(bool canceled, string rawData) {
		IsCanceled = canceled;
		IsFailed = false;
		RawData = rawData;
	}
}
