/*
 * Declares an iOS native import bound through the internal library, beside static CanOpenURL and
 * OpenMarket entry points.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class EvlanorNativeIOS {
	
	[DllImport("__Internal")]
    private static extern short _EvlanorNativeIOS_canOpenURL(string applicationURL);
	
	public static bool CanOpenURL (string applicationURL)
	{
		return false;
	}
	
	public static void OpenMarket (string appName)
	{
    }
}
