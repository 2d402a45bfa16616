/*
 * Calls Android APIs through Unity's JNI bridge to check whether a package is installed, launch
 * it, or open its store page. Each method reaches the current activity through UnityPlayer, makes
 * its calls, and disposes every Java reference it created in a finally block, so the references
 * are released whether or not a call fails.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class FGNativePackageAndroid
{
	public class Extras
	{
		private List<object> extras = new List<object>(); 
		
		public void PutExtra() {}
	}
	
	/// <summary>
	/// Installation is tested by asking the package manager for the package's info: a missing
	/// package makes the call throw, which is caught and reported as false, as is any other
	/// exception on the way.
	/// </summary>
	public static bool IsApplicationInstalled (string package)
	{
	    AndroidJavaClass  up         = null;
		AndroidJavaObject currentActivity = null;
		AndroidJavaObject packageManager = null;
		try {
	    	// Activity
	    	up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    	currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			
			// Package Manager
			packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
				
			// Get Package
			AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", package, 1);
			// packageInfo is disposed here rather than in finally because it only exists once the
			// lookup has succeeded.
			packageInfo.Dispose();
	        return true;
	        
	    } catch (System.Exception) {
	        return false;
			
	    } finally {
	        // Clean up the unmanaged objects
	        if (up != null) up.Dispose();
	        if (currentActivity != null) currentActivity.Dispose();
	        if (packageManager != null) packageManager.Dispose();
		}
	}
	
	/// <summary>
	/// Nothing is caught here, so a failing call propagates to the caller after the references are
	/// disposed.
	/// </summary>
	public static void StartApplication (string package)
	{
		AndroidJavaClass 	up = null;
		AndroidJavaObject currentActivity = null;
		AndroidJavaObject packageManager = null;
		AndroidJavaObject launchIntent = null;
		try
		{
			// Activity
			up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    	currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
	    	
	    	// Package Manager
			packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			
			// Get launch application
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", package);
			
			// Start activity
			currentActivity.Call("startActivity", launchIntent);
		
		} finally
		{
			// Clean up the unmanaged objects
			if (up != null) up.Dispose();
	        if (currentActivity != null) currentActivity.Dispose();
	        if (packageManager != null) packageManager.Dispose();
	        if (launchIntent != null) launchIntent.Dispose();
		}
	}

	
	
	public static void OpenMarket(string package)
	{
		AndroidJavaClass up = null;
		AndroidJavaObject currentActivity = null;
		AndroidJavaClass uri = null;
		AndroidJavaObject parsedUri = null;
		AndroidJavaObject intent = null;

		try
		{
			// GoogleStore Intent
			uri = new AndroidJavaClass("android.net.Uri");
			// The store page address is built by appending the package name as the id query value.
			parsedUri = uri.CallStatic<AndroidJavaObject>("parse", "https://play.google.com/store/apps/details?id=" + package);
			// A VIEW intent on that address lets the system choose an app that can show it.
			intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW",parsedUri);
			
			// Starting google store app
			up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity",intent);
		}
		finally
		{
			// Clean up the unmanaged objects
			if (up != null) up.Dispose();
	        if (currentActivity != null) currentActivity.Dispose();
	        if (uri != null) uri.Dispose();
	        if (parsedUri != null) parsedUri.Dispose();
	        if (intent != null) intent.Dispose();
		}
	}
}
