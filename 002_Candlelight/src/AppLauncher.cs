/*
 * Static helpers around the native package bridge: they check whether the companion package is
 * installed, start it or open its store page, and open a link in one of two forms depending on
 * whether the package in fbPackage is installed.
 */
using UnityEngine;

public class AppLauncher : MonoBehaviour 
{

	public static string package = "air.com.evlanor.eredanbattle";
	public static string url_scheme_arena = "eredanarena:";
	public static string fbPackage = "com.facebook.katana";


	public static void StartEredanArena()
	{
		if (FGNativePackageAndroid.IsApplicationInstalled (package)) {
			FGNativePackageAndroid.StartApplication (package);
		} else {
			OpenMarket ();
		}
	}

	public static bool IsEredanArenaInstalled()
	{
		if (!FGNativePackageAndroid.IsApplicationInstalled (package)) {
			return false;
		}
		return true;
	}

	public static void OpenMarket()
	{
		FGNativePackageAndroid.OpenMarket (package);
	}

	public void StartEredanArenaOBJ(){
		StartEredanArena ();
	}

	public static void OpenFacebookLink(string _classicURL, string _customURL){
		if (FGNativePackageAndroid.IsApplicationInstalled (fbPackage)) {
			Application.OpenURL (_customURL);

		} else {
			Application.OpenURL (_classicURL);
		}
	}

}
