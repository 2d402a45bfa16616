/*
 * Starts another Android app by its package name when it is installed, and otherwise opens its
 * store page.
 */
using UnityEngine;

public class TestStart : MonoBehaviour
{
	public string	package = "air.com.evlanor.eredanbattle";

	public void	StartEredanArena() {
		if( FGNativePackageAndroid.IsApplicationInstalled(package) ) {
			FGNativePackageAndroid.StartApplication(package);
		}
		else {
			OpenMarket();
		}
	}

	public void	OpenMarket() {
		FGNativePackageAndroid.OpenMarket(package);
	}
}
