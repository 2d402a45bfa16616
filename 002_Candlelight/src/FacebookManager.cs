// The scene component ConnectManager.facebookManager points to.
using UnityEngine;

public class FacebookManager : MonoBehaviour {

	public bool IsLoggedIn() {
		return SPFacebook.Instance.IsLoggedIn;
	}
}
