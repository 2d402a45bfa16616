/*
 * Two string constants that name asset-bundle loading events.
 */
using UnityEngine;

public static class FAssetsBundleEvent
{
	public static string ALL_IS_LOADED = "ALL_IS_LOADED";
	public static string IS_LOADED = "IS_LOADED";
}
